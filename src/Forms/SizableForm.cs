/*
 * A borderless window that paints its own three-pixel frame and answers WM_NCHITTEST itself, so
 * dragging its edges and corners resizes it. When Aero is enabled it is also paired with a
 * slightly larger TwSizableAeroForm. The constructor removes the system border and embeds a
 * non-top-level child form. OnResize keeps the padding and window region in step with the size.
 * OnShown creates the paired form once and reshows this form as owned by it. OnMove,
 * OnVisibleChanged, Hide and DestroyHandle then keep the paired form in step, and
 * FormBorderStyleExt decides whether edge resizing is offered at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Forms
{
    public class SizableForm : Form
    {
        private const int WS_MAXIMIZEBOX = 131072;
        private const int WM_NCPAINT = 133;
        private const int ResizeBorderSize = 15;
        private const int CaptionHeight = 28;
        /// <summary>
        /// Also used as the padding OnResize applies when not maximized, so docked children stay
        /// clear of the painted frame.
        /// </summary>
        private readonly int AeroBorderWidth;
        private ITwStyle _twStyle;
        protected System.Windows.Forms.Form ContainterForm;
        /// <summary>
        /// Set only by CreateAeroForm, which OnShown calls only while this is null, and disposed
        /// and nulled in DestroyHandle. Every member that uses it checks for null first.
        /// </summary>
        private TwSizableAeroForm sizableAeroForm;
        /// <summary>
        /// Its default value is FormBorderStyle.None, so IsNotSizable returns true and edge
        /// resizing stays off unless a subclass sets Sizable or SizableToolWindow.
        /// </summary>
        protected FormBorderStyle FormBorderStyleExt;
        private IContainer components;

        [DllImport("gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SizableForm()
        {
            this.InitializeComponent();
            this._twStyle = new TwDefaultStyle();
            // The width of the border OnPaint draws.
            this.AeroBorderWidth = 3;
            // The form draws its own border and hit-tests its own edges.
            this.FormBorderStyle = FormBorderStyle.None;
            // A Form must have TopLevel set to false before WinForms lets it be added to another
            // control's Controls collection.
            this.ContainterForm = new Form();
            this.ContainterForm.FormBorderStyle = FormBorderStyle.None;
            this.ContainterForm.TopLevel = false;
            this.Controls.Add(this.ContainterForm);
            this.ContainterForm.Show();
        }

        public Form ShadowForm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Callers get the outer paired form once it exists, and this form before that or
                // when Aero is off.
                if (sizableAeroForm != null)
                {
                    return sizableAeroForm;
                }
                return this;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Owned forms keep whatever StartPosition they already had.
            if (Owner == null)
                StartPosition = FormStartPosition.CenterScreen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            // When this check fails, the message returns here unprocessed and never reaches the
            // base handler.
            if (!c.af.aim(12))
                return;
            bool handled = false;
            // 132 is WM_NCHITTEST, whose point is in screen coordinates. For a match, the resize
            // hit code goes into m.Result and the base handler is skipped. Other messages, mouse
            // moves among them, always reach the base handler.
            if (m.Msg == 132)
            {
                Size size = this.Size;
                // Point(int) takes x from the low 16 bits and y from the high 16 bits, both
                // signed, so coordinates left of or above the primary screen stay negative.
                Point point = new Point(m.LParam.ToInt32());
                Point client = this.PointToClient(point);
                // Keys are the standard hit codes HTLEFT (10) through HTBOTTOMRIGHT (17), each
                // mapped to a 10-pixel band or corner square. With the border style set to None,
                // client coordinates start at the outer edge, so Size works here. At 800x450,
                // client point (795, 445) falls in the square at (790, 440), so the result is 17,
                // bottom-right.
                Dictionary<uint, Rectangle> dictionary = new Dictionary<uint, Rectangle>()
                {
                    { 16U, new Rectangle(0, size.Height - 10, 10, 10) },
                    { 15U, new Rectangle(10, size.Height - 10, size.Width - 20, 10) },
                    { 17U, new Rectangle(size.Width - 10, size.Height - 10, 10, 10) },
                    { 11U, new Rectangle(size.Width - 10, 10, 10, size.Height - 20) },
                    { 14U, new Rectangle(size.Width - 10, 0, 10, 10) },
                    { 12U, new Rectangle(10, 0, size.Width - 20, 10) },
                    { 13U, new Rectangle(0, 0, 10, 10) },
                    { 10U, new Rectangle(0, 10, 10, size.Height - 20) }
                };
                // The eight rectangles do not overlap, so at most one matches and enumeration
                // order does not change the result.
                foreach (KeyValuePair<uint, Rectangle> current in dictionary)
                {
                    if (!current.Value.Contains(client))
                        continue;
                    // A non-sizable form skips every match, so the base handler answers the hit
                    // test as usual.
                    if (IsNotSizable())
                        continue;
                    m.Result = (IntPtr)(long)current.Key;
                    handled = true;
                    break;
                }
            }
            if (handled)
                return;
            base.WndProc(ref m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            // The border drawn next covers only the outer pixels, so the red fill stays visible
            // everywhere the docked content does not cover.
            e.Graphics.FillRectangle(Brushes.Red, 0, 0, this.Width, this.Height);
            Pen pen = new Pen(_twStyle.GetControlHighlightColor(), 3f);
            // A 3-pixel pen is centred on its path. At width 800, the left and right strokes span
            // x 0–2 and 797–799, the outer three pixels.
            e.Graphics.DrawRectangle(pen, 1, 1, this.Width - 3, this.Height - 3);
            pen.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            if (sizableAeroForm == null)
                return;
            // Each move is passed on to the paired form, if one exists.
            sizableAeroForm.UpdateLocationFromChild();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            if (!c.af.aim(16))
                return;
            base.OnResize(e);
            if (this.WindowState == FormWindowState.Maximized)
            {
                // A maximized window shows no border, so content uses the full area.
                this.Padding = new Padding(0);
            }
            else
            {
                this.Padding = new Padding(AeroBorderWidth);
            }
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.StartFigure();
            graphicsPath.AddLine(0, 0, this.Width, 0);
            graphicsPath.AddLine(this.Width, 0, this.Width, this.Height);
            graphicsPath.AddLine(this.Width, this.Height, 0, this.Height);
            graphicsPath.AddLine(0, this.Height, 0, 0);
            graphicsPath.CloseFigure();
            // The region covers the full bounds and is rebuilt at each new size; the path and the
            // region it replaces are released.
            Region oldRegion = this.Region;
            this.Region = new Region(graphicsPath);
            graphicsPath.Dispose();
            oldRegion?.Dispose();
            this.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DestroyHandle()
        {
            base.DestroyHandle();
            if (sizableAeroForm == null)
                return;
            // Nulling the field lets a later OnShown build a fresh paired form if the handle is
            // recreated.
            sizableAeroForm.Dispose();
            sizableAeroForm = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The designer and non-Aero systems get no paired form.
            if (DesignMode)
                return;
            if (!TwUtil.IsAeroEnabled())
                return;
            if (sizableAeroForm != null)
                return;
            CreateAeroForm();
            // Hiding first and then calling Show with the paired form as owner makes this form
            // owned by it. Through OnVisibleChanged, each of the two visibility changes is also
            // applied to the paired form.
            this.Visible = false;
            this.Show(sizableAeroForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNotSizable()
        {
            // Any style other than the two sizable ones, None included, counts as not sizable.
            if (this.FormBorderStyleExt == FormBorderStyle.Sizable || this.FormBorderStyleExt == FormBorderStyle.SizableToolWindow)
                return false;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateAeroForm()
        {
            if (c.af.aim(20))
                return;
            sizableAeroForm = new TwSizableAeroForm();
            sizableAeroForm.childForm = this;
            sizableAeroForm.Text = this.Text;
            sizableAeroForm.sizeAndMove = IsNotSizable();
            // The paired form is 8 pixels larger on the left, right and bottom and 1 on top. An
            // 800x450 form at (100, 100) gets an 816x459 paired form at (92, 99).
            sizableAeroForm.Size = new Size(this.Size.Width + 16, this.Size.Height + 9);
            sizableAeroForm.MinimumSize = new Size(this.MinimumSize.Width + 16, this.MinimumSize.Height + 9);
            // An empty MaximumSize means no limit, so adding the margins to it would instead
            // impose a 16x9 cap.
            if (!this.MaximumSize.IsEmpty)
                sizableAeroForm.MaximumSize = new Size(this.MaximumSize.Width + 16, this.MaximumSize.Height + 9);
            sizableAeroForm.WindowState = this.WindowState;
            sizableAeroForm.ShowInTaskbar = false;
            sizableAeroForm.TopMost = this.TopMost;
            sizableAeroForm.StartPosition = FormStartPosition.Manual;
            sizableAeroForm.Location = new Point(this.Location.X - 8, this.Location.Y - 1);
            sizableAeroForm.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (sizableAeroForm == null)
                return;
            // Keeps the paired form's visibility matching this form's, whichever way the change
            // was made.
            sizableAeroForm.Visible = this.Visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new void Hide()
        {
            // Being declared with new, this runs only through a SizableForm-typed reference. A
            // call through a Form reference hides only this form.
            base.Hide();
            if (sizableAeroForm == null)
                return;
            sizableAeroForm.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = c.af.ain(1924);
        }

        /// <summary>
        /// The fields are in the left, right, top, bottom order that DwmExtendFrameIntoClientArea
        /// expects for its margins argument.
        /// </summary>
        public struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }
    }
}
