// Stand-in for the Windows API (user32.dll, uxtheme.dll), which is not there under Mono.
// The build compiles this file instead of the DllImport declarations in src/NativeMethods.cs
// when it does not run on Windows; each member does its work with Mono's Windows Forms.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torriNia
{
    internal static partial class NativeMethods
    {
        private const uint EM_GETLINECOUNT = 0xBA;

        public static bool ShowWindow(IntPtr hWnd, int nCmdShow)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            control.Visible = true;
            return true;
        }

        public static bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            control.SetBounds(x, y, cx, cy);
            Form form = control as Form;
            if (form != null && hWndInsertAfter == HWND_TOPMOST)
            {
                form.TopMost = true;
            }
            return true;
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            TextBox textBox = Control.FromHandle(hWnd) as TextBox;
            if (msg != EM_GETLINECOUNT || textBox == null)
            {
                return IntPtr.Zero;
            }

            // Each hard line takes at least one line; a long one takes as many as word wrap at the
            // box's width gives it.
            Size area = new Size(textBox.ClientSize.Width, int.MaxValue);
            int lineHeight = TextRenderer.MeasureText("X", textBox.Font).Height;
            int count = 0;
            foreach (string line in textBox.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                int height = TextRenderer.MeasureText(line, textBox.Font, area, TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl).Height;
                count += Math.Max(1, height / lineHeight);
            }
            return new IntPtr(count);
        }

        public static IntPtr OpenThemeData(IntPtr hWnd, string classList)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(classList));
        }

        public static int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT pRect, ref RECT pClipRect)
        {
            if (partId != (int) WindowParts.WP_CLOSEBUTTON)
            {
                return 0;
            }
            using (Graphics graphics = Graphics.FromHdc(hdc))
            {
                ButtonState state = stateId == (int) CloseButtonStates.CBS_PUSHED ? ButtonState.Pushed : ButtonState.Normal;
                ControlPaint.DrawCaptionButton(graphics, pRect.Left, pRect.Top, pRect.Right - pRect.Left, pRect.Bottom - pRect.Top, CaptionButton.Close, state);
            }
            return 0;
        }

        public static int CloseThemeData(IntPtr hTheme)
        {
            GCHandle.FromIntPtr(hTheme).Free();
            return 0;
        }
    }
}
