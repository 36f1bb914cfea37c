/*
 * Null-or-empty checks on strings as extension methods, which can be called on a null reference
 * without throwing.
 */
namespace MelraRa.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for null and "".
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
