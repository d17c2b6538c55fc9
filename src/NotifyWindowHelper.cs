/*
 * Shows a notification in one call: builds a NotifyWindow with fixed green-to-white colors and
 * Tahoma fonts, fills its fields from the arguments and calls Notify.
 */
using System.Drawing;
using System.Windows.Forms;

namespace torriNia
{
    public static class NotifyWindowHelper
    {
        public static void Show(int time, string title, string[] text, NotifyIcon notifyIcon, string link = null)
        {
            new NotifyWindow
            {
                // Details must be non-empty or Notify throws; time is in seconds, so 5 gives
                // WaitTime 5000 ms.
                Details = text,
                Title = title,
                Link = link,
                NotifyIcon = notifyIcon,
                BackgroundStyle = NotifyWindow.BackgroundStyles.ForwardDiagonalGradient,
                BackColor = Color.SpringGreen,
                GradientColor = Color.White,
                TextColor = Color.Blue,
                TitleColor = Color.Black,
                PressedColor = Color.Red,
                Font = new Font("Tahoma", 8.25f),
                TitleFont = new Font("Tahoma", 8.25f, FontStyle.Bold),
                WaitTime = time*1000
            }.Notify();
        }
    }
}
