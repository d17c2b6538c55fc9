using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace torriNia
{
    /// <summary>
    /// Win32 calls used by the notification window. Off Windows the build defines NATIVE_STUBS
    /// and takes the same members from stubs/NativeMethods.cs instead.
    /// </summary>
    internal static partial class NativeMethods
    {
        public const int HWND_TOPMOST = -1;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(Rectangle rectangle)
            {
                Left = rectangle.Left;
                Top = rectangle.Top;
                Right = rectangle.Right;
                Bottom = rectangle.Bottom;
            }
        }

#if !NATIVE_STUBS
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenThemeData(IntPtr hWnd, string classList);

        [DllImport("uxtheme.dll")]
        public static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT pRect, ref RECT pClipRect);

        [DllImport("uxtheme.dll")]
        public static extern int CloseThemeData(IntPtr hTheme);
#endif
    }

    internal enum SWP : uint
    {
        NOACTIVATE = 0x0010
    }

    internal enum WindowParts
    {
        WP_CLOSEBUTTON = 18
    }

    internal enum CloseButtonStates
    {
        CBS_NORMAL = 1,
        CBS_HOT = 2,
        CBS_PUSHED = 3
    }
}
