/*
 * Owner-draws a radio button. SetBoundsCore fixes the height at a DPI-scaled 32 and sets the width
 * to buttonSize plus the measured caption width. OnPaint clears the face, then draws a circle,
 * then the caption. The mouse overrides set hover and press flags and invalidate, so those changes
 * repaint. When checked, the ring takes the style's highlight colour and gets a filled centre.
 * While hovered and not pressed, the black ring is drawn over it.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace BelreTo.Controls
{
    public class TwRadioButton : RadioButton
    {
        private readonly int buttonPadding;

        private readonly int buttonSize;

        /// <summary>
        /// Source of the checked ring's colour, set once in the constructor.
        /// </summary>
        private Styles.ITwStyle currentStyle;

        private readonly Size buttonDimensions;

        public TwRadioButton()
        {
            // The knob is drawn around the centre of a square as tall as the control, and the
            // caption starts after it.
            buttonSize = Utils.TwUtil.GetDPIScaledValue(32);
            currentStyle = new Styles.TwDefaultStyle();
        }

        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        private bool isMouseHover = false;

        private bool isMouseDown;

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The press flag feeds drawSelection's hover test; Invalidate makes the new state
            // show.
            isMouseDown = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            isMouseDown = false;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            isMouseHover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            isMouseHover = false;
            Invalidate();
        }

        /// <summary>
        /// Runs on every bounds change, so sizes from the designer or layout are replaced. The
        /// width follows Text and Font as they are at that moment.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            height = Utils.TwUtil.GetDPIScaledValue(32); //set the height to "fixed" height of 32 + DPI scaling

            width = getRadioButtonWidth(); //get the width from text length

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Measures the caption on a Graphics made from a 1x1 bitmap and adds the knob width,
        /// truncating the fraction: buttonSize 32 and a 57.6-wide caption give 89.
        /// </summary>
        private int getRadioButtonWidth()
        {
            Image bitmap = new Bitmap(1, 1);

            Graphics graphics = Graphics.FromImage(bitmap);
            SizeF textSize = graphics.MeasureString(Text, Font);

            int textWidth = buttonSize + (int)textSize.Width;

            graphics.Dispose();
            bitmap.Dispose();

            return textWidth;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.Clear(BackColor); //clear the RadioButton, so it doesn't draw the standard RadioButton bitmap

            // The ring goes first and the caption second, starting at x = buttonSize so the two
            // don't overlap.
            drawRadioButton(e);
            drawText(e);
        }

        private void drawText(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            SizeF textSize = graphics.MeasureString(Text, Font);

            SolidBrush brush = new SolidBrush(Color.Black);

            // Centres the text vertically, one pixel lower. With Height 32 and text height 15, y
            // is 16 - 7.5 + 1 = 9.5. Height / 2 is integer division.
            float y = (Height / 2) - (textSize.Height / 2) + 1f;
            StringFormat stringFormat = new StringFormat();

            graphics.DrawString(Text, Font, brush, buttonSize, y, stringFormat);

            brush.Dispose();
            stringFormat.Dispose();
        }

        /// <summary>
        /// Both branches return black, so the outline colour never changes with mouse state.
        /// </summary>
        private Color getTextColor()
        {
            if (isMouseHover && isMouseDown)
            {
                return Color.Black;
            }
            else
            {
                return Color.Black;
            }
        }

        private void drawRadioButton(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (Checked)
            {
                drawSelection(e);
            }
            else
            {
                drawKnob(e);
            }
        }

        /// <summary>
        /// Draws a 2-wide ring of radius 10, both DPI-scaled, centred at (Height/2, Height/2). With
        /// Height 32 it spans 6 to 26 on each axis.
        /// </summary>
        private void drawKnob(PaintEventArgs e)
        {
            Graphics g;
            Brush brush;
            Pen pen;

            g = e.Graphics;

            brush = new SolidBrush(getTextColor());
            using (pen = new Pen(brush, Utils.TwUtil.GetDPIScaledValue(2)))
            {
                int circleSize = Utils.TwUtil.GetDPIScaledValue(10);

                int x = Height / 2;
                int y = Height / 2;

                drawCircleOutline(g, pen, x, y, circleSize);
            }
            brush.Dispose();
        }

        /// <summary>
        /// Turns a centre and radius into the bounding box DrawEllipse takes: top-left at centre
        /// minus radius, each side twice the radius.
        /// </summary>
        private void drawCircleOutline(Graphics g, Pen pen, float centerX, float centerY, float radius)
        {
            g.DrawEllipse(pen, (centerX - radius), (centerY - radius), radius + radius, radius + radius); //draw the outer circle
        }

        /// <summary>
        /// Uses the same centre-to-box conversion as drawCircleOutline, but fills instead of
        /// stroking.
        /// </summary>
        private void drawCircleFilled(Graphics g, Brush brush, float centerX, float centerY, float radius)
        {
            g.FillEllipse(brush, (centerX - radius), (centerY - radius), radius + radius, radius + radius); //fill the circle
        }

        private void drawSelection(PaintEventArgs e)
        {
            Graphics g;
            Pen pen;
            int circleSize;

            g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.CompositingQuality = CompositingQuality.HighQuality;

            // The checked ring uses the style's highlight colour, not the black of the unchecked
            // ring.
            using (pen = new Pen(currentStyle.GetControlHighlightColor(), Utils.TwUtil.GetDPIScaledValue(2)))
            {
                circleSize = Utils.TwUtil.GetDPIScaledValue(10);

                int centerX = Height / 2;
                int centerY = Height / 2;

                drawCircleOutline(g, pen, centerX, centerY, circleSize); //draw the highlighted circle

                drawCircleFilled(g, Brushes.Black, centerX, centerY, Utils.TwUtil.GetDPIScaledValue(6)); //draw an inner circle
            }

            //draw the knob border while hovered
            if (isMouseHover && !isMouseDown)
            {
                // Has the same centre and radius as the highlight ring, so the black ring covers
                // it.
                drawKnob(e);
            }
        }
    }
}
