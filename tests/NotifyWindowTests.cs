/*
 * Drives NotifyWindow on the test thread without Application.Run, pumping messages until a
 * condition holds. Reflection reaches the protected mouse handlers and private fields. The tests
 * cover: Notify refusing empty details, how details are joined, the window opening and closing
 * after WaitTime, a close-box click while opening, and the two menu items handing a path to
 * explorer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using torriNia;
using Xunit;

namespace torriNia.Tests
{
    public class NotifyWindowTests
    {
        /// <summary>
        /// DoEvents lets the window's timers fire on this thread; after the timeout the final
        /// assert fails the test.
        /// </summary>
        private static void _pumpUntil(Func<bool> done, int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        [Fact]
        public void NotifyThrowsWithoutDetails()
        {
            // Assert.Throws needs exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => new NotifyWindow("Title", new string[0]).Notify());
        }

        [Fact]
        public void NotificationJoinsDetailsOpensAndClosesAfterWaitTime()
        {
            // The blank and null details are dropped and the rest joined with CRLF, as the
            // EndsWith check shows.
            NotifyWindow window = new NotifyWindow("Image received", new[] {"+1 555", " ", null, "a.jpg"})
            {
                // Off, so a cursor resting over the window cannot hold it open.
                WaitTime = 300,
                WaitOnMouseOver = false
            };
            window.Notify();

            Assert.EndsWith("+1 555\r\na.jpg", window.Controls.Find("textBoxText", true)[0].Text);
            _pumpUntil(() => window.ClockState == NotifyWindow.ClockStates.Showing);
            // Once Showing, the window has grown to its full height.
            Assert.Equal(window.ActualHeight, window.Height);
            // Timed from Showing, so disposal must come at least WaitTime later.
            Stopwatch shown = Stopwatch.StartNew();
            _pumpUntil(() => window.IsDisposed);
            Assert.True(shown.ElapsedMilliseconds >= 300);
        }

        [Fact]
        public void CloseBoxClickedWhileOpeningStopsTheViewTimer()
        {
            NotifyWindow window = new NotifyWindow("Image received", new[] {"a.jpg"});
            window.Notify();
            // The window opens upward from below the screen; the click comes once its close box shows.
            _pumpUntil(() => window.Top < Screen.PrimaryScreen.Bounds.Bottom - 30);
            // The event args carry position 0,0; the cursor is put near the top-right corner,
            // where the close box is drawn.
            Cursor.Position = window.PointToScreen(new System.Drawing.Point(window.ActualWidth - 15, 16));
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            // Both halves are sent, as a click needs a press and a release.
            typeof(NotifyWindow).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] {click});
            typeof(NotifyWindow).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] {click});

            // Still Opening, so the click came before the window finished rising.
            Assert.Equal(NotifyWindow.ClockStates.Opening, window.ClockState);
            Assert.True(window.IsDisposed);
            System.Windows.Forms.Timer viewClock = (System.Windows.Forms.Timer) typeof(NotifyWindow).GetField("viewClock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            Assert.False(viewClock.Enabled);
        }

        [Theory]
        [InlineData("_menuItemOpenImage", "/saved/15551234567/a b.jpg")]
        [InlineData("_menuItemOpenImageFolder", "/saved/15551234567")]
        public void MenuItemsHandExplorerTheFileOrItsFolder(string menuItem, string expected)
        {
            // A recording explorer, first on PATH, writes down what it was given.
            string bin = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string record = Path.Combine(bin, "record");
            Directory.CreateDirectory(bin);
            // A shell script that writes its first argument with no newline, so the recorded text
            // can be compared exactly.
            File.WriteAllText(Path.Combine(bin, "explorer"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + record + "'\n");
            // Waited on so the script is executable before the menu item runs it.
            Process.Start("chmod", "+x " + Path.Combine(bin, "explorer")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Put first on PATH so it is found before any other explorer.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            // The space in Link checks that the path arrives as one argument.
            NotifyWindow window = new NotifyWindow("Image received", new[] {"a b.jpg"}) {Link = "/saved/15551234567/a b.jpg"};
            try
            {
                window.Notify();
                ((MenuItem) typeof(NotifyWindow).GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window)).PerformClick();

                // The file may exist before its text is written, so the wait also needs content.
                _pumpUntil(() => File.Exists(record) && File.ReadAllText(record).Length > 0);
                Assert.Equal(expected, File.ReadAllText(record));
            }
            finally
            {
                // Restored in finally so later tests see the original PATH.
                Environment.SetEnvironmentVariable("PATH", path);
                window.Dispose();
                Directory.Delete(bin, true);
            }
        }
    }
}
