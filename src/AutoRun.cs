/*
 * Manages a value named after the app under the current user's Windows Run key, which holds the
 * executable path Windows launches at logon; Add and Remove both consult IsStartupItem before
 * touching it.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace torriNia
{
    internal static class AutoRun
    {
        private const string APP_NAME = "torriNia";

        public static void Add()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
            {
                if (!IsStartupItem() && key != null)
                {
                    key.SetValue(APP_NAME, Application.ExecutablePath);
                }
            }
        }

        public static bool IsStartupItem()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
            {
                // A missing Run key also counts as registered, so Add then writes nothing.
                return key == null || key.GetValue(APP_NAME) != null;
            }
        }

        public static void Remove()
        {
            if (!IsStartupItem())
            {
                return;
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
            {
                if (key != null)
                {
                    // throwOnMissingValue false keeps a value removed between check and delete
                    // from throwing.
                    key.DeleteValue(APP_NAME, throwOnMissingValue: false);
                }
            }
        }
    }
}
