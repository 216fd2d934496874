/*
 * Draws a combo box on its own: the closed box gets a flat background, a resource arrow image, the
 * selected item's text and, while the pointer hovers, a faint dark border, and the open list's
 * items get a light gray fill on the hot item. A selection change copies the displayed text into
 * the prompt text and sets a flag that lets the foreground paint draw it. Mouse moves, leaving and
 * clicks switch the hover flag and repaint. OnPaint runs background, foreground and hover border
 * in that order, and the foreground step also resizes ItemHeight to the measured text height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;
using System.ComponentModel;

namespace BelreTo.Controls
{
    [ToolboxBitmap(typeof(ComboBox))]
    public class TwComboBox : ComboBox
    {
        private const int OCM_COMMAND = 0x2111;
        private const int WM_PAINT = 15;
        /// <summary>
        /// Set from SelectedIndex on each selection change; while it is false, the foreground paint
        /// draws no text in the closed box.
        /// </summary>
        private bool hasSelection;
        /// <summary>
        /// Text drawn in the closed box; it takes the selected item's text after a selection and is
        /// emptied by OnPaint while the list has no items.
        /// </summary>
        private string _hintText;
        private ITwStyle _baseStyle;
        /// <summary>
        /// True while the pointer is over the control; OnPaint draws the hover border only when it
        /// is set, and a click or leaving clears it.
        /// </summary>
        private bool cursorOnControl;
        private IContainer components;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TwComboBox()
        {
            this.InitializeComponent();
            // Owner drawing runs OnDrawItem for the listed items and OnPaint for the closed box.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // UserPaint with all painting in WM_PAINT sends the closed box through OnPaint and
            // OnPaintBackground below, and double buffering keeps the repaint from flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue("")]
        [Category("Appearance")]
        public string PromptText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hintText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Surrounding spaces are trimmed, so " Apple " is drawn as "Apple", and the
                // control repaints to show it.
                this._hintText = value.Trim();
                this.Invalidate();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void drawPromptText(Graphics g)
        {
            Color backColor = this.BackColor;
            Color foreColor = Color.Black;
            if (!this.Enabled)
            {
                foreColor = Color.Gray;
            }
            // Leaves 2 pixels at the left and top and 20 at the right, where the arrow sits; a 191
            // by 32 box gives a 171 by 28 area, and longer text ends in an ellipsis.
            Rectangle textRect = new Rectangle(2, 2, this.Width - 20, this.Height - 4);
            TextRenderer.DrawText(g, this._hintText, this.Font, textRect, foreColor, backColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void drawPromptText()
        {
            using (Graphics graphics = base.CreateGraphics())
            {
                this.drawPromptText(graphics);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClick(EventArgs e)
        {
            // Later paints leave out the hover border until the pointer moves again and sets the
            // flag.
            this.cursorOnControl = false;
            base.OnClick(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // A SelectedIndex of -1 keeps the closed box blank; otherwise the displayed text
            // becomes the prompt text that OnPaintForeground draws.
            this.hasSelection = this.SelectedIndex != -1;
            this.PromptText = this.Text;
            this.Invalidate();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            if (e.Index >= 0)
            {
                Color foreColor = this.ForeColor;
                Color backColor = this.BackColor;
                // The hot item gets the light gray fill only while the list is open.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && this.DroppedDown)
                {
                    using (SolidBrush brush = new SolidBrush(Color.LightGray))
                    {
                        e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height));
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(backColor))
                    {
                        // This fill reaches one pixel above and below the item's bounds,
                        // overlapping the edge rows of its neighbours.
                        e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.Left, e.Bounds.Top - 1, e.Bounds.Width, e.Bounds.Height + 2));
                    }
                }
                Rectangle textRect;
                if (this.DropDownStyle != ComboBoxStyle.DropDown)
                {
                    textRect = new Rectangle(2, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                }
                else
                {
                    textRect = new Rectangle(2, e.Bounds.Top, this.Width, e.Bounds.Height);
                }
                TextRenderer.DrawText(e.Graphics, this.GetItemText(this.Items[e.Index]), this.Font, textRect, foreColor, TextFormatFlags.VerticalCenter);
            }
            else
            {
                // Index -1 has no item to draw and is handed to the base class.
                base.OnDrawItem(e);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            // The row height follows the measured text height plus the scaled padding from
            // GetPreferredSize, so a font change also changes it.
            Size preferredSize = this.GetPreferredSize(Size.Empty);
            // Mono's ItemHeight setter repaints even when the height is unchanged, which would
            // paint again from here without end.
            if (this.ItemHeight != preferredSize.Height)
                this.ItemHeight = preferredSize.Height;
            // The arrow sits 20 pixels from the right edge and 6 pixels above the middle; on a
            // 32-pixel-high box it starts at y 10.
            e.Graphics.DrawImage(Resources.DropDownArrow, this.Width - 20, this.Height / 2 - 6);
            // Simple style has no closed box text, and without a selection there is no text, so
            // both return after the arrow.
            if (this.DropDownStyle == ComboBoxStyle.Simple)
            {
                return;
            }
            if (!this.hasSelection)
            {
                return;
            }
            this.drawPromptText(e.Graphics);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                Color backColor = this.BackColor;
                // An opaque back colour with no image is painted with one Clear; a translucent
                // colour or an image goes to the base class.
                if (backColor.A == 255 && this.BackgroundImage == null)
                {
                    e.Graphics.Clear(backColor);
                    return;
                }
                base.OnPaintBackground(e);
            }
            catch
            {
                // A failed paint schedules another one instead of letting the exception escape.
                this.Invalidate();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // With an empty list the prompt text is emptied, so text from removed items is not
                // drawn.
                if (this.Items.Count == 0)
                {
                    this._hintText = "";
                }
                Graphics graphics = e.Graphics;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                // Background first, then arrow and text, then the hover border on top; painting
                // the background later would cover the rest.
                this.OnPaintBackground(e);
                this.OnPaintForeground(e);
                if (this.cursorOnControl)
                {
                    this.drawShadow(e);
                }
            }
            catch
            {
                this.Invalidate();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = default(Size);
            base.GetPreferredSize(proposedSize);
            using (Graphics graphics = this.CreateGraphics())
            {
                // An empty Text is measured as "Sample", so the height is still that of one line
                // in this font.
                string measureText = this.Text.Length > 0 ? this.Text : "Sample";
                // An unbounded size keeps the text on one line without wrapping.
                proposedSize = new Size(int.MaxValue, int.MaxValue);
                size = TextRenderer.MeasureText(graphics, measureText, this.Font, proposedSize, TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
                // The DPI-scaled value of 11 is added as padding; a measured height of 15 with a
                // scaled value of 11 gives 26.
                size.Height += TwUtil.GetDPIScaledValue(11);
            }
            return size;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void drawShadow(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Black at alpha 66 of 255 gives a faint dark border over the background.
            Brush brush = new SolidBrush(Color.FromArgb(66, 0, 0, 0));
            using (Pen pen = new Pen(brush, 2f))
            {
                // A 2-pixel pen centred on a rectangle inset by 1 keeps the stroke inside the
                // control; on 191 by 32 it runs from 1 to 189.5 across and 1 to 30.5 down.
                graphics.DrawRectangle(pen, 1f, 1f, this.Width - 2.5f, this.Height - 2.5f);
            }
            brush.Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.cursorOnControl = false;
            // The hover border is taken away at once.
            this.Invalidate();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The hover border is drawn as soon as the pointer comes onto the control.
            if (!this.cursorOnControl)
                this.Invalidate();
            // The flag is set after the check, so only the first move after entering repaints.
            this.cursorOnControl = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void configureStyle()
        {
            // DropDownList style returns unchanged; other styles get a layout pass and a repaint
            // that leaves child controls alone.
            if (this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                return;
            }
            this.SuspendLayout();
            this.ResumeLayout();
            this.Invalidate(false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when Dispose is called directly, not from
            // a finalizer.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets a silver background, a 9-point font and a 191 by 32 size, the defaults that the
        /// paint geometry above is measured against.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = Color.Silver;
            this.BackgroundImageLayout = ImageLayout.None;
            this.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ForeColor = SystemColors.ControlText;
            this.Name = "TwComboBox";
            this.Size = new Size(191, 32);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
