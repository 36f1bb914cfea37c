/*
 * Declares an asynchronous launch that takes a URI string and yields a bool.
 */
using System.Threading.Tasks;

namespace FENLEVEL
{
    public interface IOpenAppService
    {
        Task<bool> Launch(string stringUri);
    }
}
