// Stand-in for Acr.UserDialogs (not served here): shows the dialogs on the console. Alert writes its
// texts; ConfirmAsync writes them and reads one line of standard input, true when it is the okText.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// The console needs no activity to show dialogs on.
        /// </summary>
        public static void Init(object activity)
        {
        }

        public void Alert(string message, string title = null, string okText = null)
        {
            Console.WriteLine($"[{title}] {message} [{okText ?? "Ok"}]");
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            okText = okText ?? "Ok";
            Console.WriteLine($"[{title}] {message} [{okText}/{cancelText ?? "Cancel"}]");
            return Task.FromResult(Console.ReadLine()?.Trim() == okText);
        }
    }
}
