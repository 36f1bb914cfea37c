/*
 * Declares a two-method contract to hide and show a status bar.
 */
namespace FENLEVEL
{
    public interface IStatusBar
    {
        void HideStatusBar();
        void ShowStatusBar();

    }
}
