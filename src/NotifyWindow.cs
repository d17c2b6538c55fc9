/*
 * Shows a borderless, topmost popup holding a title and the joined detail lines, placed from the
 * taskbar edge; it grows open, waits, then shrinks and closes itself. A caller sets the public
 * fields and then calls Notify, which builds the two read-only text boxes, places the form and
 * starts a timer whose ticks drive the ClockState machine from Opening to Showing to Closing. The
 * paint overrides draw a themed close button and a beveled frame, and the mouse handlers share
 * pressed and hot flags with that paint code so the button follows the pointer. When Link is set,
 * clicking the text offers a menu to open that path or its folder. MyTextBox reports its wrapped
 * line count and replaces double-click selection with delimiter-based word selection.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;

// ReSharper disable InconsistentNaming

namespace torriNia
{
    public class NotifyWindow : Form
    {
        #region Enumerations

        public enum BackgroundStyles
        {
            BackwardDiagonalGradient,
            ForwardDiagonalGradient,
            HorizontalGradient,
            VerticalGradient,
            Solid
        }

        /// <summary>
        /// States of the animation driven by viewTimer: None before Notify and after closing,
        /// Opening while the window grows upward, Showing while it waits WaitTime, and Closing
        /// while it shrinks back down.
        /// </summary>
        public enum ClockStates
        {
            Opening,
            Closing,
            Showing,
            None
        }

        #endregion Enumerations

        /// <summary>
        /// Picks the top-left corner from the taskbar edge reported by TaskBarInfo, keeping a small
        /// margin inside the primary working area. With a bottom taskbar, a 1920 by 1040 working
        /// area and a 190 by 140 form, the result is (1730, 895). An edge matching no case leaves
        /// Point.Empty, the screen's top-left corner.
        /// </summary>
        private Point GetLocationForForm()
        {
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;

            TaskBarInfo.TaskBarEdge edge;
            int size;
            bool autohide;

            Point location = Point.Empty;
            TaskBarInfo.GetTaskBarInfo(out edge, out size, out autohide);

            switch (edge)
            {
                case TaskBarInfo.TaskBarEdge.Bottom:
                    location = new Point(workingArea.Right - Width,
                        (workingArea.Height - Height) - 5);
                    break;

                case TaskBarInfo.TaskBarEdge.Top:
                    location = new Point(workingArea.Right - Width,
                        workingArea.Top + Height + 5);
                    break;

                case TaskBarInfo.TaskBarEdge.Left:
                    location = new Point(workingArea.Left + 15,
                        (workingArea.Height - Height) - 15);
                    break;

                case TaskBarInfo.TaskBarEdge.Right:
                    location = new Point((workingArea.Right - Width) - 15,
                        (workingArea.Height - Height) - 5);
                    break;
            }

            return location;
        }

        #region Public Members

        /// <summary>
        /// Constructor for creating notification window
        /// </summary>
        /// <param name="title">Title of notification Window</param>
        /// <param name="text">Text body of notification Window</param>
        public NotifyWindow(string title, string[] text)
            : this()
        {
            Title = title;
            Details = text;
        }

        public NotifyWindow(string[] text)
            : this()
        {
            Details = text;
        }

        /// <summary>
        /// The other two constructors run this first and then set Title or Details. User painting
        /// and double buffering are turned on because OnPaint and OnPaintBackground draw the frame
        /// themselves; the defaults are a 190 by 140 size, a 5000 ms wait and waiting while
        /// hovered.
        /// </summary>
        public NotifyWindow()
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserMouse | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ClockState = ClockStates.None;
            BackColor = Color.White;

            WaitOnMouseOver = true;
            ActualWidth = 190;
            ActualHeight = 140;
            WaitTime = 5000;
        }

        /// <summary>
        /// Only records the target size, so it must be called before Notify, which sizes the text
        /// boxes, the close box and the window from these values.
        /// </summary>
        public void SetDimensions(int width, int height)
        {
            ActualWidth = width;
            ActualHeight = height;
        }

        /// <summary>
        /// Throws when Details is null or empty, fills in any fonts or string format a caller left
        /// null, lays out the title and text boxes from ActualWidth and ActualHeight, then places
        /// the form topmost without activating it and starts the timer in the Opening state. Each
        /// call adds new text boxes and a new timer, so call it once per instance.
        /// </summary>
        public void Notify()
        {
            if (Details == null || Details.Length < 1)
            {
                throw new Exception("You must set NotifyWindow.Text before calling Notify()");
            }

            Width = ActualWidth;
            // rScreen is kept for viewTimer, which measures the slide against its Height.
            rScreen = Screen.GetWorkingArea(Screen.PrimaryScreen.Bounds);
            // The form starts with no height at the bottom of the working area, and Left leaves an
            // 11 px gap from the right edge; GetLocationForForm replaces this position once the
            // handle exists.
            Height = 0;
            Top = rScreen.Bottom;
            Left = rScreen.Width - Width - 11;

            // Fonts left null default to copies of the form font, while TitleFont takes the form
            // font instance itself.
            if (HoverFont == null)
            {
                HoverFont = new Font(Font, Font.Style);
            }
            if (TitleFont == null)
            {
                TitleFont = Font;
            }
            if (TitleHoverFont == null)
            {
                TitleHoverFont = new Font(TitleFont, TitleFont.Style);
            }
            // The default format centers text both ways and trims at a word boundary with an
            // ellipsis.
            if (StringFormat == null)
            {
                StringFormat = new StringFormat();
                StringFormat.Alignment = StringAlignment.Center;
                StringFormat.LineAlignment = StringAlignment.Center;
                StringFormat.Trimming = StringTrimming.EllipsisWord;
            }
            // The close box is 13 px square, 21 px in from the right and 10 px down; at the
            // default width of 190 it spans x 169 to 181. The mouse handlers hit-test it and
            // drawCloseButton paints into it.
            rClose = new Rectangle(Width - 21, 10, 13, 13);

            TextBox textBoxTitle = new MyTextBox();
            textBoxTitle.Anchor = AnchorStyles.Top;
            textBoxTitle.BackColor = Color.White;
            textBoxTitle.BorderStyle = BorderStyle.None;
            textBoxTitle.Location = new Point(10, 10);
            textBoxTitle.Multiline = true;
            textBoxTitle.Name = "textBoxTitle";
            textBoxTitle.ReadOnly = true;
            // The title leaves room for the close box: 190 - 13 - 22 gives 155 px at the default
            // width, one 13 px line high.
            textBoxTitle.Size = new Size(ActualWidth - rClose.Width - 22, 13);
            textBoxTitle.TextAlign = HorizontalAlignment.Center;
            textBoxTitle.Font = new Font(textBoxTitle.Font, FontStyle.Bold);
            textBoxTitle.TabStop = false;

            textBoxTitle.Text = Title;

            // The detail text starts below the one-line title; its box is 173 by 111 at the
            // default 190 by 140 size.
            const int textBoxTop = 25;

            MyTextBox textBoxText = new MyTextBox();
            textBoxText.Anchor = AnchorStyles.Top;
            textBoxText.BackColor = Color.White;
            textBoxText.BorderStyle = BorderStyle.None;
            textBoxText.Location = new Point(10, textBoxTop);
            textBoxText.Multiline = true;
            textBoxText.Name = "textBoxText";
            textBoxText.TabStop = false;
            textBoxText.ReadOnly = true;
            textBoxText.Size = new Size(ActualWidth - 17, ActualHeight - textBoxTop - 4);
            textBoxText.TextAlign = HorizontalAlignment.Center;


            // Null, empty and whitespace-only entries are skipped, and the rest are joined with
            // CRLF.
            foreach (var detail in Details)
            {
                if (!string.IsNullOrWhiteSpace(detail))
                    textBoxText.Text += detail + "\r\n";
            }

            // Drops the CRLF after the last kept entry so it does not count as an extra line.
            textBoxText.Text = textBoxText.Text.TrimEnd('\r', '\n');

            // Centers short text vertically by prepending blank lines, half the shortfall from
            // eight lines rounded down: 3 wrapped lines give (8 - 3) / 2 = 2 leading line breaks,
            // while 8 or more get none.
            var wrappedCount = textBoxText.WrappedLineCount;
            if (wrappedCount < 8)
            {
                var lineCountToCenter = ((8 - wrappedCount) / 2);
                for (var i = 0; i < lineCountToCenter; i++)
                {
                    textBoxText.Text = "\r\n" + textBoxText.Text;
                }
            }

            // With a Link the text looks like a hyperlink, and a click on it opens a menu offering
            // to show the file's folder or open the file.
            if (Link != null)
            {
                textBoxText.Font = new Font(textBoxText.Font, FontStyle.Underline);
                textBoxText.Cursor = Cursors.Hand;

                _menuItemOpenImage = new MenuItem {Index = 2, Text = "&Open File"};
                _menuItemOpenImage.Click += _menuItemOpenImage_Click;

                _menuItemOpenImageFolder = new MenuItem {Index = 1, Text = "&Show in Folder"};
                _menuItemOpenImageFolder.Click += _menuItemOpenImageFolder_Click;

                _contextMenu = new ContextMenu();
                _contextMenu.MenuItems.AddRange(
                    new MenuItem[] {_menuItemOpenImageFolder, _menuItemOpenImage});

                textBoxText.Click += textBoxText_Click;
            }

            Controls.Add(textBoxText);
            Controls.Add(textBoxTitle);

            // The window is shown through the native call before it is placed, then SetWindowPos
            // pins it topmost at ActualWidth by ActualHeight with NOACTIVATE, so the popup does
            // not become the active window.
            NativeMethods.ShowWindow(Handle, 4);

            var location = GetLocationForForm();
            Top = location.Y;
            Left = location.X;
            NativeMethods.SetWindowPos(Handle, NativeMethods.HWND_TOPMOST, location.X, location.Y,
                ActualWidth, ActualHeight, (uint) SWP.NOACTIVATE);

            // A fresh timer for each call; the 1 ms interval makes the slide advance as fast as
            // ticks arrive. The timer ticks on the UI thread, so setting Opening just after Start
            // still takes effect before the first tick.
            viewClock = new Timer();
            viewClock.Tick += viewTimer;
            viewClock.Interval = 1;
            viewClock.Start();

            ClockState = ClockStates.Opening;
        }

        private void textBoxText_Click(object sender, EventArgs e)
        {
            // The lookup uses the Name that Notify gives the text box, so the two must stay the
            // same. The menu opens at the text box's top-left corner.
            _contextMenu.Show(Controls.Find("textBoxText", true)[0], new Point(0, 0));
        }

        /// <summary>
        /// Passes Link in quotes to explorer, so a path with spaces such as C:\my shots\a.png stays
        /// one argument.
        /// </summary>
        private void _menuItemOpenImage_Click(object sender, EventArgs e)
        {
            Process.Start("explorer", "\"" + Link + "\"");
        }

        private void _menuItemOpenImageFolder_Click(object sender, EventArgs e)
        {
            // The folder is everything before the last directory separator, '\\' or '/', so
            // "C:\shots\a.png" opens "C:\shots" and "/home/u/a.png" opens "/home/u". A Link with
            // neither makes Substring throw.
            Process.Start("explorer", "\"" + Link.Substring(0, Link.LastIndexOfAny(new[] {'\\', '/'})) + "\"");
        }

        /// <summary>
        /// Only the close button and frame are drawn here; the text comes from the two text box
        /// controls and the fill from OnPaintBackground.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            drawCloseButton(e.Graphics);
            drawBorder(e.Graphics);
        }

        /// <summary>
        /// Fills the inside white whatever BackColor is, leaving a 2 px margin for the frame, and
        /// uses ActualHeight so the fill covers the full size even while Height is still animating.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush bc = new SolidBrush(Color.White))
            {
                e.Graphics.FillRectangle(bc, 2, 2, Width - 4, ActualHeight - 4);
            }

            drawBorder(e.Graphics);
        }

        /// <summary>
        /// Draws a beveled frame from one-pixel lines: silver and white on the outer top and left,
        /// DarkGray and DimGray 3 to 4 px in, and DarkGray outside with white and silver inside on
        /// the bottom and right. Vertical extents use ActualHeight, not the animated Height.
        /// </summary>
        protected virtual void drawBorder(Graphics fx)
        {
            fx.DrawLine(Pens.Silver, 0, 0, Width, 0);
            fx.DrawLine(Pens.White, 0, 1, Width, 1);
            fx.DrawLine(Pens.DarkGray, 3, 3, Width - 4, 3);
            fx.DrawLine(Pens.DimGray, 4, 4, Width - 5, 4);
            fx.DrawLine(Pens.Silver, 0, 0, 0, ActualHeight);
            fx.DrawLine(Pens.White, 1, 1, 1, ActualHeight);
            fx.DrawLine(Pens.DarkGray, 3, 3, 3, ActualHeight - 4);
            fx.DrawLine(Pens.DimGray, 4, 4, 4, ActualHeight - 5);

            fx.DrawLine(Pens.DarkGray, 1, ActualHeight - 1, Width - 1, ActualHeight - 1);
            fx.DrawLine(Pens.White, 3, ActualHeight - 3, Width - 3, ActualHeight - 3);
            fx.DrawLine(Pens.Silver, 4, ActualHeight - 4, Width - 4, ActualHeight - 4);
            fx.DrawLine(Pens.DarkGray, Width - 1, 1, Width - 1, ActualHeight - 1);
            fx.DrawLine(Pens.White, Width - 3, 3, Width - 3, ActualHeight - 3);
            fx.DrawLine(Pens.Silver, Width - 4, 4, Width - 4, ActualHeight - 4);
        }

        /// <summary>
        /// Asks the visual style for the window close-button image and paints it into rClose,
        /// choosing pushed over hot over normal from the flags the mouse handlers set. The theme
        /// handle is opened and closed on every paint.
        /// </summary>
        protected virtual void drawCloseButton(Graphics fx)
        {
            IntPtr hTheme = NativeMethods.OpenThemeData(Handle, "Window");

            int state;

            if (closePressed)
            {
                state = (int) CloseButtonStates.CBS_PUSHED;
            }
            else if (closeHot)
            {
                state = (int) CloseButtonStates.CBS_HOT;
            }
            else
            {
                state = (int) CloseButtonStates.CBS_NORMAL;
            }

            NativeMethods.RECT rect = new NativeMethods.RECT(rClose);
            NativeMethods.RECT rClip = rect;

            // The device context taken from the Graphics must be released before the Graphics is
            // used again, so ReleaseHdc directly follows the native draw.
            IntPtr hdc = fx.GetHdc();
            NativeMethods.DrawThemeBackground(hTheme, hdc, (int) WindowParts.WP_CLOSEBUTTON, state, ref rect, ref rClip);
            fx.ReleaseHdc(hdc);
            NativeMethods.CloseThemeData(hTheme);
        }

        /// <summary>
        /// Runs the ClockState machine once per tick. Opening raises Top and adds 2 px of Height
        /// per tick until Top is within 2 px of rScreen.Height - ActualHeight, then snaps to that
        /// row at full height and lengthens the interval to WaitTime.
        /// </summary>
        protected void viewTimer(object sender, EventArgs e)
        {
            switch (ClockState)
            {
                case ClockStates.Opening:
                    // With rScreen.Height 1040 and ActualHeight 140 the target row is 900: at Top
                    // 901, 899 is at or above it, so the window snaps to 900 rather than
                    // overshooting to 899.
                    if (Top - 2 <= (rScreen.Height - ActualHeight))
                    {
                        Top = rScreen.Height - ActualHeight;
                        Height = ActualHeight;
                        ClockState = ClockStates.Showing;
                        viewClock.Interval = WaitTime;
                    }
                    else
                    {
                        Top -= 2;
                        Height += 2;
                    }
                    break;

                // The window leaves Showing unless hover-waiting is on and IsHot is true; in that
                // case each WaitTime tick leaves the state unchanged and the window keeps waiting.
                // Closing goes back to 1 ms steps.
                case ClockStates.Showing:
                    if (WaitOnMouseOver == false
                        || (WaitOnMouseOver && !IsHot)
                        )
                    {
                        viewClock.Interval = 1;
                        ClockState = ClockStates.Closing;
                    }
                    break;

                // Slides down 2 px per tick while shrinking; once Top reaches rScreen.Height the
                // timer is stopped and disposed before Close, so no later tick runs against a
                // closed form.
                case ClockStates.Closing:
                    Top += 2;
                    Height -= 2;
                    if (Top >= rScreen.Height)
                    {
                        ClockState = ClockStates.None;
                        viewClock.Stop();
                        viewClock.Dispose();
                        Close();
                    }
                    break;
            }
        }

        /// <summary>
        /// Any movement over the form marks it hot for the Showing check. The close button turns
        /// hot only when the pointer is inside rClose and no title or text press is flagged, and
        /// the repaint then draws the hot image.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point m = PointToClient(Cursor.Position);
            IsHot = true;
            if (rClose.Contains(m) && !titlePressed && !textPressed)
            {
                Cursor = Cursors.Hand;
                closeHot = true;

                Invalidate();
            }
            
            base.OnMouseMove(e);
        }

        /// <summary>
        /// A left press inside the close box marks it pressed and not hot; OnMouseUp decides
        /// whether the window actually closes.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point m = PointToClient(Cursor.Position);
                if (rClose.Contains(m))
                {
                    closePressed = true;
                    closeHot = false;
                    Invalidate();
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The window closes only if the button is released still inside the close box. Dragging
        /// off before release cancels the close. As in the Closing tick, the timer is stopped and
        /// disposed first.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && closePressed)
            {
                Cursor = Cursors.Default;
                closePressed = false;
                closeHot = false;
                Invalidate();

                Point m = PointToClient(Cursor.Position);
                if (rClose.Contains(m))
                {
                    viewClock.Stop();
                    viewClock.Dispose();
                    Close();
                }
            }
            base.OnMouseUp(e);
        }

        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Notify later sets the width and final size from ActualWidth and ActualHeight, so this
        /// client size is not the size shown. The hover handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // NotifyWindow
            // 
            ClientSize = new Size(284, 261);
            DoubleBuffered = true;
            Name = "NotifyWindow";
            MouseHover += NotifyWindow_MouseHover;
            ResumeLayout(false);
        }

        /// <summary>
        /// Hover also counts as hot, so a pointer resting on the form without moving still holds it
        /// in Showing.
        /// </summary>
        private void NotifyWindow_MouseHover(object sender, EventArgs e)
        {
            IsHot = true;
        }

        #endregion Private Members

        #region Protected Members

        /// <summary>
        /// Pressed and hot flags shared by the mouse handlers and drawCloseButton; OnMouseMove also
        /// checks titlePressed and textPressed.
        /// </summary>
        protected bool closePressed;
        protected bool textPressed;
        protected bool titlePressed;
        protected bool closeHot;
        protected bool textHot;
        protected bool titleHot;

        /// <summary>
        /// rClose is set by Notify and hit-tested by the mouse handlers; rScreen is the primary
        /// working area captured by Notify for the slide.
        /// </summary>
        protected Rectangle rClose;
        protected Rectangle rScreen;

        /// <summary>
        /// Created by Notify, so viewTimer and the close path in OnMouseUp rely on Notify having
        /// run.
        /// </summary>
        protected Timer viewClock;

        #endregion Protected Members

        #region Public Fields

        public string Title;
        public string[] Details;
        /// <summary>
        /// Link is a file path; the menu opens it, or the part before its last separator.
        /// </summary>
        public string Link;
        public Font TitleFont;
        public Font HoverFont;
        public Font TitleHoverFont;
        public BackgroundStyles BackgroundStyle;
        public Blend Blend;
        public StringFormat StringFormat;
        public bool WaitOnMouseOver;
        public Color TitleColor;
        public Color TextColor;
        public Color GradientColor;
        public Color PressedColor;
        /// <summary>
        /// WaitTime is in milliseconds and becomes the timer interval while Showing.
        /// </summary>
        public int WaitTime;
        /// <summary>
        /// ActualHeight and ActualWidth are the target size; Height is animated toward
        /// ActualHeight.
        /// </summary>
        public int ActualHeight;
        public int ActualWidth;
        public ClockStates ClockState;
        /// <summary>
        /// IsHot is set by mouse move and hover and read in the Showing state.
        /// </summary>
        private bool IsHot;
        private ContextMenu _contextMenu;
        private MenuItem _menuItemOpenImage;
        private MenuItem _menuItemOpenImageFolder;
        public NotifyIcon NotifyIcon;

        #endregion Public Fields
    }

    /// <summary>
    /// Read-only text box that Notify uses for both the title and the body.
    /// </summary>
    internal class MyTextBox : TextBox
    {
        /// <summary>
        /// EM_GETLINECOUNT asks an edit control for its line count as displayed, counting wrapped
        /// lines.
        /// </summary>
        private const uint EM_GETLINECOUNT = 0xBA;

        /// <summary>
        /// Strings that bound a word for double-click selection.
        /// </summary>
        private readonly string[] _delimiterList = {
                                                       ",", " ", ".", Environment.NewLine, ":", "-"
                                                   };

        /// <summary>
        /// Reading Handle creates the control's window if it does not exist yet, so the count can
        /// be taken before the form is shown.
        /// </summary>
        public int WrappedLineCount
        {
            get
            {
                return NativeMethods.SendMessage(Handle, EM_GETLINECOUNT, IntPtr.Zero, IntPtr.Zero).ToInt32();
            }
        }

        /// <summary>
        /// Handles the left double-click itself and never passes it to the base, so the built-in
        /// selection does not run. From the caret (at least 1), start becomes the latest delimiter
        /// at or before caret - 1, and end the earliest at or after the caret, or Text.Length if
        /// there is none. In "foo bar,baz" with the caret at 5, the space at 3 and the comma at 7
        /// select "bar". With no delimiter to the left, start stays -1 and selection begins at
        /// index 0.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x203) // WM_LBUTTONDBLCLK
            {
                var caretLocation = SelectionStart;

                // Clamps the caret so caret - 1 is a valid start for LastIndexOf when the caret
                // sits at the very beginning.
                if (caretLocation < 1)
                    caretLocation = 1;

                int start = -1;
                var end = Text.Length;
                foreach (var delimiter in _delimiterList)
                {
                    if (Text.LastIndexOf(delimiter, caretLocation - 1, StringComparison.InvariantCultureIgnoreCase) > start)
                    {
                        start = Text.LastIndexOf(delimiter, caretLocation - 1, StringComparison.InvariantCultureIgnoreCase);
                    }
                    if (Text.IndexOf(delimiter, caretLocation, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        if (Text.IndexOf(delimiter, caretLocation, StringComparison.InvariantCultureIgnoreCase) < end)
                        {
                            end = Text.IndexOf(delimiter, caretLocation, StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                }


                SelectionStart = start + 1;
                SelectionLength = end - start - 1;
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
