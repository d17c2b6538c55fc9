using System.Windows.Forms;
using Microsoft.Win32;
using torriNia;
using Xunit;

namespace torriNia.Tests
{
    public class AutoRunTests
    {
        private const string RUN = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

        [Fact]
        public void AddRegistersTheProgramAndRemoveTakesItOut()
        {
            // Windows always has the Run key; Mono's registry lacks it until it is made. The key is
            // opened anew for each look, as under Mono closing a writable handle ends the others.
            object saved;
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RUN))
            {
                saved = run.GetValue("torriNia");
                run.DeleteValue("torriNia", false);
            }
            Assert.False(AutoRun.IsStartupItem());

            AutoRun.Add();
            Assert.True(AutoRun.IsStartupItem());
            Assert.Equal(Application.ExecutablePath, Registry.GetValue("HKEY_CURRENT_USER\\" + RUN, "torriNia", null));

            AutoRun.Remove();
            Assert.False(AutoRun.IsStartupItem());
            Assert.Null(Registry.GetValue("HKEY_CURRENT_USER\\" + RUN, "torriNia", null));
            if (saved != null)
            {
                using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RUN))
                {
                    run.SetValue("torriNia", saved);
                }
            }
        }
    }
}
