using Microsoft.Win32;

namespace torriNia
{
    /// <summary>
    /// Reads and writes the settings under HKEY_CURRENT_USER\Software\torriNia.
    /// </summary>
    public static class RegistryHelper
    {
        private const string KEY = "Software\\torriNia";

        /// <summary>
        /// Returns null when the value is missing or is not a number.
        /// </summary>
        public static int? ReadInt(string name)
        {
            int result;
            if (int.TryParse(ReadString(name), out result))
            {
                return result;
            }
            return null;
        }

        public static string ReadString(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
            {
                return key?.GetValue(name)?.ToString();
            }
        }

        public static void Write(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                key.SetValue(name, value);
            }
        }
    }
}
