/*
 * Paints a clickable control with an optional image centered above the middle and a caption below
 * it. Its colors and font family come from a style object created in the constructor. The style is
 * applied when the window handle is created, which sets the background and replaces the font
 * family. Mouse enter and leave toggle a hover flag and repaint, and OnPaint adds a two-pixel
 * border while that flag is set. The overridden Text, BackColor and BackgroundImage only read and
 * write private fields of this class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    public class TwFlatButton : Control
    {
        /// <summary>
        /// Backs BarBackGroundColor; the value is only stored.
        /// </summary>
        private string _barBackGroundColor;
        private string _text;
        private Image _buttonImage;
        /// <summary>
        /// Supplies the background, normal text and border colors and the font family; it is set
        /// once in the constructor and read by OnHandleCreated, OnPaint and DrawMouseOverBorder.
        /// </summary>
        private ITwStyle _currentStyle;
        /// <summary>
        /// True between MouseEnter and MouseLeave; OnPaint draws the hover border only while it is
        /// set.
        /// </summary>
        private bool _isMouseOver;
        private Color _backColor;
        private Image _backgroundImage;
        private IContainer _iconDislay;

        public TwFlatButton()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it exists before the handle is created and before
            // any paint reads it.
            _currentStyle = new TwDefaultStyle();
        }

        [Category("Style"), Description("Button style settings")]
        public string BarBackGroundColor
        {
            get { return _barBackGroundColor; }
            set { _barBackGroundColor = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true), Bindable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        [Category("Style"), Description("Button style settings")]
        public Image ButtonImage
        {
            get { return _buttonImage; }
            set { _buttonImage = value; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The background takes the style's control fore color, which OnPaint also passes as
            // the text background color.
            BackColor = _currentStyle.GetControlForeColor();

            // Only the family comes from the style; the current size and style of Font are kept.
            Font = new Font(_currentStyle.GetFontFamily(), Font.Size, Font.Style);
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            TextFormatFlags textFormatFlags;
            Graphics graphics;
            Size size;

            base.OnPaint(e);

            graphics = e.Graphics;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            
            // WordBreak lets the caption wrap, and EndEllipsis trims text that does not fit the
            // bounds.
            textFormatFlags = TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter;
            
            size = new Size(200, 50);
            // Measures the caption with a proposed size of 200 by 50, so wrapping happens at a
            // width of 200; the result sizes the text rectangle and centers it horizontally.
            size = TextRenderer.MeasureText(graphics, Text, Font, size, textFormatFlags);

            if (_buttonImage != null)
            {
                var scaledImageSize = _buttonImage.Size;
                var scaledImageWidth = TwUtil.GetDPIScaledValue(scaledImageSize.Width);
                var scaledImageHeight = TwUtil.GetDPIScaledValue(scaledImageSize.Height);
                // The image is centered horizontally with its bottom edge on the vertical center;
                // for example, a 32 by 32 scaled image on the default 76 by 65 button gives x = 38
                // - 16 = 22 and y = (int)(32.5 - 32) = 0.
                var x = (int)((Width / 2f) - (scaledImageWidth / 2));
                var y = (int)((Height / 2f) - scaledImageHeight);

                graphics.DrawImage(_buttonImage, x, y, scaledImageWidth, scaledImageHeight);
            }

            if (Text != "")
            {
                // The text starts 10 DPI-scaled pixels below the vertical center, under the image,
                // and is centered by its measured width; for example, Width 76 and a measured
                // width of 40 give x = 18.
                var rect = new Rectangle((int)((Width / 2f) - (size.Width / 2f)), (int)((Height / 2f) + TwUtil.GetDPIScaledValue(10)), size.Width, size.Height);

                var textColor = _currentStyle.GetButtonTextNormalColor();

                if (Enabled == false)
                {
                    textColor = Color.Gray;
                }

                TextRenderer.DrawText(graphics, Text, Font, rect, textColor, _currentStyle.GetControlForeColor(), textFormatFlags);
            }

            if (_isMouseOver)
                DrawMouseOverBorder(graphics);
        }

        private void DrawMouseOverBorder(Graphics g)
        {
            Brush brush;
            Pen pen;

            brush = new SolidBrush(_currentStyle.GetControlBorderColor());

            pen = new Pen(brush, 2);

            try
            {
                // A 2-pixel pen straddles its path, so starting at 1 and shrinking by 2.5 keeps
                // the stroke inside the control; with Width 76 the right edge lies at 74.5 and the
                // stroke ends at 75.5.
                g.DrawRectangle(pen, 1, 1, Width - 2.5f, Height - 2.5f);
            }
            finally
            {
                pen.Dispose();
            }

            brush.Dispose();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _isMouseOver = true;

            // Invalidate leads to OnPaint, which adds or drops the hover border according to the
            // new flag.
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _isMouseOver = false;

            Invalidate();
        }

        /// <summary>
        /// Raises the <see cref="Control.Click"/> event.
        /// </summary>
        /// <remarks>Call to simulate a click.</remarks>
        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }
        
        protected override void Dispose(bool disposing)
        {
            // Released only when disposing is true, that is, on an explicit Dispose rather than
            // from finalization.
            if (disposing && _iconDislay != null)
                _iconDislay.Dispose();

            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            SuspendLayout();

            Size = new Size(76, 65);
            Name = "_dobFlatButton";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
