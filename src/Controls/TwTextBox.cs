/*
 * Wraps a borderless TextBox inside a panel and draws its own two-pixel border around it in the
 * colour given by the style. Text and ReadOnly are passed straight through to the inner box. The
 * control's height is pinned to a DPI-scaled 32 on every bounds change and resize. Each resize
 * also repositions the inner box within a small margin. Painting switches the panel and inner box
 * between white and light grey depending on Enabled and ReadOnly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using BelreTo.Utils;
using BelreTo.Styles;
namespace BelreTo.Controls
{
    public class TwTextBox : TwPanel
    {
        private const int TextLeftMargin = 6;
        private System.ComponentModel.IContainer components;
        private ITwStyle style;
        private TextBox textBox;
        private bool isMouseOver;
        #region Properties
        [
        System.ComponentModel.Category("Style")
        ,System.ComponentModel.Description("Button style settings")
        ]
        public ITwStyle Style
        {
            set { style = value; }
            // The style is created lazily, so assigning null makes the next read return a fresh
            // default style.
            get
            {
                if (style == null)
                {
                    style = new TwDefaultStyle();
                }
                return style;
            }
        }
        [
        System.ComponentModel.Bindable(true)
        , System.ComponentModel.Browsable(true)
        , System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)
        , System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
        ]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
        [
        System.ComponentModel.Browsable(true)
        , System.ComponentModel.Category("Behavior")
        , System.ComponentModel.Description("")
        ]
        public bool ReadOnly
        {
            get { return textBox.ReadOnly; }
            set { textBox.ReadOnly  = value; }
        }
        #endregion
        
        #region Events
        private void OnEnter(object sender, System.EventArgs e)
        {
            isMouseOver = false;
        }
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            isMouseOver = true;
        }
        /// <summary>
        /// Whatever height is requested is replaced, so the designer, docking or code can change
        /// only the width.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            height = TwUtil.GetDPIScaledValue(32);
            base.SetBoundsCore(x, y, width, height, specified);
        }
        protected override void OnResize(EventArgs e)
        {
            Height = TwUtil.GetDPIScaledValue(32);
            // The inner box starts at a fixed left margin and a scaled top offset so it sits
            // inside the drawn border.
            textBox.Location = new Point(TextLeftMargin, TwUtil.GetDPIScaledValue(5));
            // If the scaled values equal their inputs and the control is 113 by 32, the inner box
            // becomes 113 - 12 - 5 = 96 wide and 32 - 4 = 28 high.
            textBox.Size = new Size(Width - 12 - TwUtil.GetDPIScaledValue(5), Height - TwUtil.GetDPIScaledValue(4));
            base.OnResize(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBorder(e);
            base.OnPaint(e);
            // An editable, enabled box gets a white background, and a disabled or read-only one
            // gets light grey.
            if (Enabled && !textBox.ReadOnly)
            {
                BackColor = Color.White;
            }
            else
            {
                BackColor = Color.LightGray;
            }
            // The inner box is given the same colour so it blends with the surrounding panel.
            textBox.BackColor = BackColor;
        }
        #endregion

        #region Functions
        private void DrawBorder(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Brush b;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.CompositingQuality = CompositingQuality.HighQuality;
            if (isMouseOver == true)
            {
                b = new SolidBrush(Style.GetControlBorderColor());
            }
            else
            {
                b = new SolidBrush(Style.GetControlBorderColor());
            }
            using (Pen p = new Pen(b, 2))
            {
                // The rectangle is inset by one pixel and shortened by 2.5 so the two-pixel pen
                // stays within the client area.
                g.DrawRectangle(p, 1, 1, (float)(Width - 2.5), (float)(Height - 2.5));
            }
            // The brush is not inside a using block, so it is released here after the pen that
            // used it.
            b.Dispose();
        }
        #endregion
        #region Constructors
        public TwTextBox()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            textBox = new TextBox();
            SuspendLayout();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Font = new Font("FONT_FAMILY_NAME", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            textBox.Location = new Point(8, 7);
            textBox.Margin = new Padding(3, 10, 3, 3);
            textBox.Name = "TEXTBOX_NAME";
            textBox.Size = new Size(100, 17);
            textBox.TabIndex = 0;
            Controls.Add(textBox);
            Name = "TwTextBox";
            Size = new Size(113, 32);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
        /// <summary>
        /// The component container is released only when disposing from code, and then the base
        /// class disposes the panel and its children.
        /// </summary>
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
    }
}
