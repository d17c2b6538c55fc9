using System.Windows.Forms;
using Microsoft.Win32;
using torriNia;
using Xunit;

namespace torriNia.Tests
{
    public class AutoRunTests
    {
        [Fact]
        public void AddRegistersTheProgramAndRemoveTakesItOut()
        {
            // Windows always has the Run key; Mono's registry lacks it until it is made.
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
            {
                object saved = run.GetValue("torriNia");
                run.DeleteValue("torriNia", false);
                Assert.False(AutoRun.IsStartupItem());

                AutoRun.Add();
                Assert.True(AutoRun.IsStartupItem());
                Assert.Equal(Application.ExecutablePath, run.GetValue("torriNia"));

                AutoRun.Remove();
                Assert.False(AutoRun.IsStartupItem());
                Assert.Null(run.GetValue("torriNia"));
                if (saved != null)
                {
                    run.SetValue("torriNia", saved);
                }
            }
        }
    }
}
