/*
 * Each property keeps one entry of Application.Current.Properties, with its own name as the key,
 * and goes through Get and Set, so Application.Current must exist first.
 */
using Xamarin.Forms;

namespace FENLEVEL
{
    /// <summary>
    /// The stored login and demo account, kept in the application properties and saved on every
    /// change, so a restart finds them.
    /// </summary>
    public static class Settings
    {
        public static string Username
        {
            get { return Get(nameof(Username)); }
            set { Set(nameof(Username), value); }
        }

        public static string Password
        {
            get { return Get(nameof(Password)); }
            set { Set(nameof(Password), value); }
        }

        public static string DemoUsername
        {
            get { return Get(nameof(DemoUsername)); }
            set { Set(nameof(DemoUsername), value); }
        }

        public static string DemoPassword
        {
            get { return Get(nameof(DemoPassword)); }
            set { Set(nameof(DemoPassword), value); }
        }

        static string Get(string key)
        {
            // A missing key and a stored value that is not a string both read as "", so callers
            // never get null.
            return Application.Current.Properties.TryGetValue(key, out var value) ? value as string ?? "" : "";
        }

        static void Set(string key, string value)
        {
            // Null is stored as "", which matches what Get returns for a missing key.
            Application.Current.Properties[key] = value ?? "";
            // Set does not await the save, so it returns before the save completes.
            Application.Current.SavePropertiesAsync();
        }
    }
}
