/*
 * Builds a window with its own title bar in place of the system one: a panel holding the icon, the
 * caption and minimize, maximize and close picture boxes sits above the inherited ContainterForm
 * content area. FormBorderStyle, Text and Icon are hidden with new members. The requested border
 * goes to FormBorderStyleExt and the caption and icon are copied into the title bar. Dragging the
 * title panel moves the window, and every size change recomputes the content height under the bar.
 * On load, the style passed to SetTwStyle is pushed down the child control tree, so it has to be
 * set before the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;
using Padding = System.Windows.Forms.Padding;

namespace BelreTo.Forms
{
    public class TwForm : SizableForm
    {
        /// <summary>
        /// Hides the base property so the requested style is only recorded, while the native border
        /// is forced to None and Windows draws no frame or caption of its own.
        /// </summary>
        public new FormBorderStyle FormBorderStyle
        {
            get => FormBorderStyleExt;
            set
            {
                FormBorderStyleExt = value;
                base.FormBorderStyle = FormBorderStyle.None;
            }
        }

        public TwForm()
        {
            InitializeComponent();
            // Autoscaling in InitializeComponent scales the children after the form, so the
            // content is sized again once they have their final size.
            ResizeContainterForm();
            // Set after InitializeComponent because the setter uses pnlTitle and ContainterForm,
            // which only exist from that point on.
            ShowTitleBar = true;
            // Goes through the hiding property above, so the native border ends up None and
            // Sizable is only stored in FormBorderStyleExt.
            FormBorderStyle = FormBorderStyle.Sizable;
        }

        #region TwForm Property

        private bool _showTitleBar;
        private bool _isDragging;
        private Point _mouseOffset;
        private ITwStyle _twStyle;

        [Bindable(true)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowTitleBar
        {
            // The getter also writes pnlTitle.Visible, so reading the property re-applies the
            // stored value to the panel.
            get
            {
                pnlTitle.Visible = _showTitleBar;
                return _showTitleBar;
            }
            set
            {
                _showTitleBar = value;
                pnlTitle.Visible = _showTitleBar;
                // With the bar shown, the content docks to the bottom and ResizeContainterForm
                // sets its height to leave room for the bar. Hidden, the content fills the whole
                // form.
                if (_showTitleBar)
                    ContainterForm.Dock = DockStyle.Bottom;
                else
                    ContainterForm.Dock = DockStyle.Fill;
            }
        }

        public new string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                lblTitle.Text = value;
            }
        }

        public new Icon Icon
        {
            get => base.Icon;
            set
            {
                base.Icon = value;
                pbIcon.BackgroundImage = Icon.ToBitmap();
            }
        }

        /// <summary>
        /// Set the Tw Style.
        /// To update the new information of Tw Style.
        /// </summary>
        /// <param name="twStyle">Tw Style</param>
        public void SetTwStyle(ITwStyle twStyle)
        {
            // Only stores the style. Controls receive it in OnLoad, so a call made after the form
            // has loaded does not reach them.
            this._twStyle = twStyle;
        }

        private void SetTitleLocation()
        {
            // With no icon the caption starts 10 pixels in, before DPI scaling.
            int left = 10;
            if (ShowIcon)
            {
                left = 32;
            }

            // The offset leaves room for the 24-pixel icon when it is shown and is scaled by
            // TwUtil.AccGetDpiRatio(), e.g. 32 becomes 48 at a factor of 1.5.
            lblTitle.Location = new Point((int)(left * TwUtil.AccGetDpiRatio()), lblTitle.Location.Y);
        }

        /// <summary>
        /// OnSizeChanged and OnResize both recompute the content height, so size changes keep the
        /// content area below the bar.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeContainterForm();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeContainterForm();
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            pbIcon.Visible = ShowIcon;
            SetTitleLocation();

            // Hiding a title button also disables it, so a hidden minimize or maximize box cannot
            // be clicked.
            ShowTitleButton(pbMinimize, MinimizeBox);
            ShowTitleButton(pbMaximize, MaximizeBox);
            FillTwStyleForControlCollection(Controls);
        }

        /// <summary>
        /// Walks the whole control tree depth-first. Types are matched exactly with GetType(), so
        /// subclasses of TwPageView or TwButton are not styled. Tab pages of a TwFlatTabControl are
        /// visited explicitly, and every control's own Controls are searched as well.
        /// </summary>
        private void FillTwStyleForControlCollection(Control.ControlCollection collection)
        {
            foreach (Control control in collection)
            {
                if (control.GetType() == typeof(TwFlatTabControl))
                {
                    foreach (Control tab in ((TwFlatTabControl)control).TabPages)
                    {
                        FillTwStyleForControlCollection(tab.Controls);
                    }
                }
                else if (control.GetType() == typeof(TwPageView))
                {
                    ((TwPageView)control).SetTwStyle(_twStyle);
                }
                else if (control.GetType() == typeof(TwButton))
                {
                    ((TwButton)control).SetTwStyle(_twStyle);
                }
                FillTwStyleForControlCollection(control.Controls);
            }
        }

        /// <summary>
        /// A null picture box is ignored.
        /// </summary>
        private void ShowTitleButton(PictureBox pictureBox, bool state)
        {
            if (pictureBox != null)
            {
                pictureBox.Visible = state;
                pictureBox.Enabled = state;
            }
        }

        private void pbClose_MouseEnter(object sender, EventArgs e)
        {
            pbClose.Image = Resources.FormButtonCloseMouseOver;
            pbClose.Refresh();
        }

        private void pbClose_MouseLeave(object sender, EventArgs e)
        {
            pbClose.Image = Resources.FromButtonClose;
            pbClose.Refresh();
        }

        private void pbMaximize_MouseEnter(object sender, EventArgs e)
        {
            pbMaximize.Image = Resources.FromButtonMinimizeMaximizeMouseOver;
        }

        private void pbMaximize_MouseLeave(object sender, EventArgs e)
        {
            pbMaximize.Image = Resources.FormButtonMinimizeMaximize;
        }

        private void pbMinimize_MouseEnter(object sender, EventArgs e)
        {
            pbMinimize.Image = Resources.FromButtonMinimizeToTaskbarMouseOver;
        }

        private void pbMinimize_MouseLeave(object sender, EventArgs e)
        {
            pbMinimize.Image = Resources.FormButtonMinimizeToTaskbar;
        }

        private void pbMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void pbClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Toggles between Maximized and Normal. A minimized window is also taken to Maximized.
        /// </summary>
        private void pbMaximize_Click(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Maximized;
                return;
            }

            WindowState = FormWindowState.Normal;
        }

        #endregion
        #region Titlebar mouse event

        private void pnlTitle_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-click toggling follows MaximizeBox, so a form without a maximize box cannot
            // be maximized from the title bar.
            if (!MaximizeBox)
            {
                return;
            }

            if (WindowState != FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Maximized;
                return;
            }

            WindowState = FormWindowState.Normal;
        }

        private void pnlTitle_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The grab point is kept in pnlTitle coordinates. The panel moves with the form,
                // so later move events measure how far the cursor has left that point.
                _mouseOffset = e.Location;
                _isDragging = true;
            }
        }

        private void pnlTitle_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _mouseOffset = e.Location;
                _isDragging = false;
            }
        }

        /// <summary>
        /// For example, grabbed at (100, 10) with a move event at (130, 15): Left grows by 30 and
        /// Top by 5, keeping the cursor on the same spot of the bar.
        /// </summary>
        private void pnlTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isDragging) return;
            if (e.Button != MouseButtons.Left) return;

            Left = e.X + Left - _mouseOffset.X;   //Adjust the Left, depending on how much the mouse has moved horizonally.
            Top = e.Y + Top - _mouseOffset.Y;   //Adjust the Top, depending on how much the mouse has moved vertically.
        }
        #endregion

        #region Resize form

        private void ResizeContainterForm()
        {
            // Size events can fire while InitializeComponent is still running, before pnlTitle
            // exists, so the method does nothing until both parts are there.
            if (ContainterForm == null || pnlTitle == null)
            {
                return;
            }

            if (WindowState == FormWindowState.Maximized || TwUtil.IsAeroEnabled())
            {
                ContainterForm.Height = this.Height - pnlTitle.Height;
                return;
            }

            // When not maximized and Aero is off, two more pixels are taken off. For example, 450
            // - 32 - 2 gives 416 for the content.
            ContainterForm.Height = this.Height - pnlTitle.Height - 2;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Owned container disposed in Dispose. Nothing is added to it in InitializeComponent.
        /// </summary>
        private IContainer components = null;

        private Panel pnlTitle;
        private PictureBox pbIcon;
        private PictureBox pbMaximize;
        private PictureBox pbMinimize;
        private Label lblTitle;
        private PictureBox pbClose;

        /// <summary>
        /// The right-docked buttons dock in reverse order of addition: pbClose, added last, sits at
        /// 708 - 46 = 662, then pbMaximize at 616 and pbMinimize at 570. SetChildIndex puts
        /// ContainterForm in front of pnlTitle, so the panel takes its top strip first during
        /// docking.
        /// </summary>
        private void InitializeComponent()
        {
            pnlTitle = new Panel();
            pbIcon = new PictureBox();
            pbMinimize = new PictureBox();
            pbMaximize = new PictureBox();
            lblTitle = new Label();
            pbClose = new PictureBox();
            pnlTitle.SuspendLayout();
            ((ISupportInitialize)pbIcon).BeginInit();
            ((ISupportInitialize)pbMinimize).BeginInit();
            ((ISupportInitialize)pbMaximize).BeginInit();
            ((ISupportInitialize)pbClose).BeginInit();
            SuspendLayout();

            ContainterForm.ClientSize = new Size(708, 422);
            ContainterForm.Dock = DockStyle.Bottom;
            ContainterForm.Location = new Point(0, 28);

            pnlTitle.Controls.Add(pbIcon);
            pnlTitle.Controls.Add(pbMinimize);
            pnlTitle.Controls.Add(pbMaximize);
            pnlTitle.Controls.Add(lblTitle);
            pnlTitle.Controls.Add(pbClose);
            pnlTitle.Dock = DockStyle.Top;
            pnlTitle.Location = new Point(0, 0);
            pnlTitle.Margin = new Padding(0);
            pnlTitle.Name = c.af.ain(1950);
            pnlTitle.Size = new Size(708, 32);
            pnlTitle.TabIndex = 1;
            pnlTitle.MouseDoubleClick += pnlTitle_MouseDoubleClick;
            pnlTitle.MouseDown += pnlTitle_MouseDown;
            pnlTitle.MouseMove += pnlTitle_MouseMove;
            pnlTitle.MouseUp += pnlTitle_MouseUp;

            pbIcon.BackgroundImageLayout = ImageLayout.Stretch;
            pbIcon.Location = new Point(3, 4);
            pbIcon.Name = c.af.ain(1970);
            pbIcon.Size = new Size(24, 24);
            pbIcon.TabIndex = 9;
            pbIcon.TabStop = false;

            pbMinimize.BackgroundImageLayout = ImageLayout.Center;
            pbMinimize.Dock = DockStyle.Right;
            pbMinimize.Image = Resources.FormButtonMinimizeToTaskbar;
            pbMinimize.Location = new Point(570, 0);
            pbMinimize.Name = c.af.ain(1994);
            pbMinimize.Size = new Size(46, 32);
            pbMinimize.SizeMode = PictureBoxSizeMode.StretchImage;
            pbMinimize.TabIndex = 8;
            pbMinimize.TabStop = false;
            pbMinimize.Click += pbMinimize_Click;
            pbMinimize.MouseEnter += pbMinimize_MouseEnter;
            pbMinimize.MouseLeave += pbMinimize_MouseLeave;

            pbMaximize.BackgroundImageLayout = ImageLayout.Center;
            pbMaximize.Dock = DockStyle.Right;
            pbMaximize.Image = Resources.FormButtonMinimizeMaximize;
            pbMaximize.Location = new Point(616, 0);
            pbMaximize.Name = c.af.ain(2034);
            pbMaximize.Size = new Size(46, 32);
            pbMaximize.SizeMode = PictureBoxSizeMode.StretchImage;
            pbMaximize.TabIndex = 7;
            pbMaximize.TabStop = false;
            pbMaximize.Click += pbMaximize_Click;
            pbMaximize.MouseEnter += pbMaximize_MouseEnter;
            pbMaximize.MouseLeave += pbMaximize_MouseLeave;

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font(c.af.ain(90), 10f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            lblTitle.ForeColor = Color.Black;
            lblTitle.Location = new Point(29, 6);
            lblTitle.Name = c.af.ain(2074);
            lblTitle.Size = new Size(0, 19);
            lblTitle.TabIndex = 6;

            pbClose.BackgroundImageLayout = ImageLayout.Center;
            pbClose.Dock = DockStyle.Right;
            pbClose.Image = Resources.FromButtonClose;
            pbClose.Location = new Point(662, 0);
            pbClose.Name = c.af.ain(2096);
            pbClose.Size = new Size(46, 32);
            pbClose.SizeMode = PictureBoxSizeMode.StretchImage;
            pbClose.TabIndex = 5;
            pbClose.TabStop = false;
            pbClose.Click += pbClose_Click;
            pbClose.MouseEnter += pbClose_MouseEnter;
            pbClose.MouseLeave += pbClose_MouseLeave;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(708, 450);
            Controls.Add(pnlTitle);
            Name = c.af.ain(2130);
            Text = c.af.ain(2130);
            Controls.SetChildIndex(pnlTitle, 0);
            Controls.SetChildIndex(ContainterForm, 0);
            pnlTitle.ResumeLayout(false);
            pnlTitle.PerformLayout();
            ((ISupportInitialize)pbIcon).EndInit();
            ((ISupportInitialize)pbMinimize).EndInit();
            ((ISupportInitialize)pbMaximize).EndInit();
            ((ISupportInitialize)pbClose).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
