using System.Drawing;
using System.Windows.Forms;

namespace torriNia
{
    /// <summary>
    /// Finds the taskbar from the primary screen: it sits on the side where the working area
    /// stops short of the screen's bounds.
    /// </summary>
    public static class TaskBarInfo
    {
        public enum TaskBarEdge
        {
            Bottom,
            Top,
            Left,
            Right
        }

        /// <summary>
        /// With no gap on any side the taskbar hides itself, so autohide is true and the edge is
        /// Bottom with size 0.
        /// </summary>
        public static void GetTaskBarInfo(out TaskBarEdge edge, out int size, out bool autohide)
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;

            autohide = workingArea == bounds;
            edge = TaskBarEdge.Bottom;
            size = bounds.Bottom - workingArea.Bottom;

            if (workingArea.Top > bounds.Top)
            {
                edge = TaskBarEdge.Top;
                size = workingArea.Top - bounds.Top;
            }
            else if (workingArea.Left > bounds.Left)
            {
                edge = TaskBarEdge.Left;
                size = workingArea.Left - bounds.Left;
            }
            else if (workingArea.Right < bounds.Right)
            {
                edge = TaskBarEdge.Right;
                size = bounds.Right - workingArea.Right;
            }
        }
    }
}
