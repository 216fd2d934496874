namespace BelreTo.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public partial class TwSizableForm : Form
    {
        #region Non-user code
        private const int CS_DROPSHADOW = 131072;

        private const int WM_NCPAINT = 133;

        private const int WM_PAINT = 15;

        private const int WM_ACTIVATEAPP = 28;

        private IContainer components;

        private BelreTo.Styles.ITwStyle style;

        [DllImport("gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        [DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);
        #endregion

        private Form childForm;

        //final position for the child form
        private Point childOffset;

        private bool enabled;

        #region Accessor methods
        public Form ChildForm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return childForm; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { childForm = value; }
        }

        public Point ChildOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return childOffset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { childOffset = value; }
        }
        #endregion

        #region Event handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            bool handled = false;
            // Only WM_NCHITTEST (132) carries a screen point to hit-test; mouse moves reach the
            // base handler.
            if (m.Msg == 132)
            {
                Size size = Size;
                Point point = PointToClient(new Point(m.LParam.ToInt32()));
                Dictionary<uint, Rectangle> dictionary = new Dictionary<uint, Rectangle>
                {
                    {
                        16U,
                        new Rectangle(0, size.Height - 10, 10, 10)
                    },
                    {
                        15U,
                        new Rectangle(10, size.Height - 10, size.Width - 20, 10)
                    },
                    {
                        17U,
                        new Rectangle(size.Width - 10, size.Height - 10, 10, 10)
                    },
                    {
                        11U,
                        new Rectangle(size.Width - 10, 10, 10, size.Height - 20)
                    },
                    {
                        14U,
                        new Rectangle(size.Width - 10, 0, 10, 10)
                    },
                    {
                        12U,
                        new Rectangle(10, 0, size.Width - 20, 10)
                    },
                    {
                        13U,
                        new Rectangle(0, 0, 10, 10)
                    },
                    {
                        10U,
                        new Rectangle(0, 10, 10, size.Height - 20)
                    }
                };
                foreach (KeyValuePair<uint, Rectangle> keyValuePair in dictionary)
                {
                    if (keyValuePair.Value.Contains(point))
                    {
                        m.Result = (IntPtr)(long)keyValuePair.Key;
                        handled = true;
                        break;
                    }
                }
            }
            if (!handled)
            {
                base.WndProc(ref m);
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(Brushes.Red, 0, 0, Width, Height);
            if (ChildForm != null)
            {
                Pen pen = new Pen(style.GetControlHighlightColor());
                e.Graphics.DrawRectangle(pen, ChildOffset.X - 1, ChildOffset.Y - 1, ChildForm.Width + 1, ChildForm.Height + 1);
                pen.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.StartFigure();
            graphicsPath.AddLine(0, 0, Width, 0);
            graphicsPath.AddLine(Width, 0, Width, Height);
            graphicsPath.AddLine(Width, Height, 0, Height);
            graphicsPath.AddLine(0, Height, 0, 0);
            graphicsPath.CloseFigure();
            Region oldRegion = this.Region;
            this.Region = new Region(graphicsPath);
            graphicsPath.Dispose();
            oldRegion?.Dispose();
            this.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsAeroEnabled()
        {
            if (Environment.OSVersion.Version.Major < 6)
            {
                return false;
            }
            int pfEnabled = 0;
            DwmIsCompositionEnabled(ref pfEnabled);
            return pfEnabled == 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            this.Text = I18n.TextConstants.GetText(I18n.TextConstants.uiFormTextKey);
        }
    }
}
