/*
 * Builds a panel with a painted header band that shows its Text and a docked footer holding a
 * status label and a confirm-styled button. The constructor assembles the footer between
 * SuspendLayout and ResumeLayout. OnPaint fills the header band in the style's fore colour on
 * every paint. OnResize shows or hides the footer by comparing the width with the value a subclass
 * returns from GetFooterMinimumVisibleWidth. SetTwStyle passes the style on to the footer button,
 * so the header and button paint from the same style.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    /// <summary>
    /// A page with a header band that shows its Text and a footer with the status text at the
    /// left and a confirm button at the right. The footer hides while the page is narrower than
    /// GetFooterMinimumVisibleWidth.
    /// </summary>
    public class TwPageView : TwPanel
    {
        private ITwStyle style;
        private TwPanel footerPanel;
        private Label statusLabel;
        protected TwButton customFooterButton;

        public TwPageView()
        {
            footerPanel = new TwPanel();
            statusLabel = new Label();
            customFooterButton = new TwButton();
            SuspendLayout();

            statusLabel.AutoSize = true;
            statusLabel.Location = new Point(TwUtil.GetDPIScaledValue(20), TwUtil.GetDPIScaledValue(48));

            customFooterButton.ConfirmButtonStyle = true;
            customFooterButton.Size = new Size(TwUtil.GetDPIScaledValue(120), TwUtil.GetDPIScaledValue(30));
            // The position uses this panel's Width at construction. The Top|Right anchor then
            // holds the button at the right as the footer resizes.
            customFooterButton.Location = new Point(Width - customFooterButton.Width - TwUtil.GetDPIScaledValue(20), TwUtil.GetDPIScaledValue(15));
            customFooterButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            footerPanel.Dock = DockStyle.Bottom;
            footerPanel.Height = TwUtil.GetDPIScaledValue(70);
            footerPanel.Controls.Add(statusLabel);
            footerPanel.Controls.Add(customFooterButton);
            Controls.Add(footerPanel);
            // Passing false skips an immediate layout pass; the docked footer is laid out on the
            // next layout of the panel.
            ResumeLayout(false);
        }

        /// <summary>
        /// A default style is created on the first read, so TwStyle never returns null.
        /// </summary>
        public ITwStyle TwStyle
        {
            get
            {
                if (style == null)
                {
                    style = new TwDefaultStyle();
                }
                return style;
            }
        }

        public string StatusText
        {
            get { return statusLabel.Text; }
            set { statusLabel.Text = value; }
        }

        public void SetTwStyle(ITwStyle twStyle)
        {
            style = twStyle;
            // The button gets the style too, and Invalidate repaints the header in the new fore
            // colour.
            customFooterButton.SetTwStyle(twStyle);
            Invalidate();
        }

        protected Panel GetFooterPanel()
        {
            return footerPanel;
        }

        protected int GetHeaderHeight()
        {
            return TwUtil.GetDPIScaledValue(40);
        }

        protected virtual int GetFooterMinimumVisibleWidth()
        {
            return 0;
        }

        protected override void OnResize(EventArgs e)
        {
            // With the base value 0 the footer always shows. A subclass returning 400 would hide
            // it at a width of 399 and show it again at 400.
            footerPanel.Visible = Width >= GetFooterMinimumVisibleWidth();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The band is GetHeaderHeight tall, 40 pixels scaled by DPI. It is painted after
            // base.OnPaint so it lies over the background, and the text is always white whatever
            // the style.
            Rectangle header = new Rectangle(0, 0, Width, GetHeaderHeight());
            using (Brush brush = new SolidBrush(TwStyle.GetControlForeColor()))
            {
                e.Graphics.FillRectangle(brush, header);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, header, Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
        }
    }
}
