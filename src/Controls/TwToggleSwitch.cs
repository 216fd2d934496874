/*
 * Draws a two-state switch as one of two resource images, flipped by a left mouse click or by
 * setting Value. Each change raises OnValueChanged through an EventHandlerList keyed by a static
 * object, except in design mode. SetBoundsCore ignores requested sizes. It fixes the height at 32
 * scaled pixels and the width at the current image's scaled width plus 10 scaled pixels. Mouse
 * enter, leave, down and up update hover and press flags and repaint.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    public class TwToggleSwitch : TwPanel
    {
        /// <summary>
        /// Scaled width of the off image, computed once in the constructor; painting uses it to
        /// offset the image.
        /// </summary>
        private readonly int imageWidth;
        private readonly int imageHeight;
        private ToolTip toolTip;
        private ITwStyle currentStyle;
        private bool isTurnedOn = false;
        private bool isMouseOver = false;
        private bool isMouseDown = false;

        /// <summary>
        /// Shared key under which every OnValueChanged handler is stored in
        /// valueChangedEventDelegates.
        /// </summary>
        private static readonly object EventKeyValueChanged;

        static TwToggleSwitch()
        {
            EventKeyValueChanged = new object();
        }

        public TwToggleSwitch()
        {
            // Created before InitializeComponent wires Click, so the list exists before any
            // handler can be added or raised.
            valueChangedEventDelegates = new EventHandlerList();
            imageWidth = TwUtil.GetDPIScaledValue(Resources.Toggle_Off.Width);
            imageHeight = TwUtil.GetDPIScaledValue(Resources.Toggle_Off.Height);
            InitializeComponent();
        }

        /// <summary>
        /// The 142 by 32 size passes through SetBoundsCore, which replaces the width with the image
        /// width plus 10 scaled pixels.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            Name = "_dobToggleSwitch";
            Size = new Size(142, TwUtil.GetDPIScaledValue(32));
            Click += new EventHandler(OnToggleSwitchClicked);

            ResumeLayout(false);
        }

        [Category("Behavior")]
        [Description("")]
        public bool Value
        {
            get { return isTurnedOn; }
            // Raises OnValueChanged and repaints on every assignment, including one that leaves
            // the value unchanged.
            set
            {
                isTurnedOn = value;
                OnEventValueChanged(isTurnedOn);
                Invalidate();
            }
        }

        protected EventHandlerList valueChangedEventDelegates;

        private void OnEventValueChanged(bool b)
        {
            if (DesignMode)
                return;

            // The list returns the combined delegate for the key, or null when no handler is
            // attached; the empty EventArgs carries no value, so handlers read Value.
            EventHandler eDelegate = (EventHandler)valueChangedEventDelegates[EventKeyValueChanged];

            if (eDelegate != null)
                eDelegate(this, new EventArgs());
        }

        public event EventHandler OnValueChanged
        {
            add { valueChangedEventDelegates.AddHandler(EventKeyValueChanged, value); }
            remove { valueChangedEventDelegates.RemoveHandler(EventKeyValueChanged, value); }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Requested width and height are discarded; for example, if scaling leaves values
            // unchanged, an image 60 wide gives width 70 and height 32.
            height = TwUtil.GetDPIScaledValue(32);
            width = GetCalculatedPreferredWidth();
            
            base.SetBoundsCore(x, y, width, height, specified);
        }

        private int GetCalculatedPreferredWidth()
        {
            return TwUtil.GetDPIScaledValue(GetCurrentImage().Width) + TwUtil.GetDPIScaledValue(10);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            isMouseDown = true;

            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            isMouseDown = false;

            this.Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            isMouseOver = true;
            this.Invalidate();
        }
        
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            isMouseOver = false;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The image is drawn before base.OnPaint, so the base painting comes after it.
            Paint_SetDefaultStyle(e);
            base.OnPaint(e);
        }
        
        private Color GetBorderColor()
        {
            // Returns black when the pointer is over the control and not pressed, and otherwise
            // black at alpha 204 of 255.
            if (isMouseOver && !isMouseDown) return Color.Black;
            return Color.FromArgb(204, 0, 0, 0);
        }
        
        private void Paint_SetDefaultStyle(PaintEventArgs e)
        {
            // Takes the parent's background on every paint, so Parent must be set whenever the
            // control paints.
            BackColor = Parent.BackColor;
            Graphics g = e.Graphics; 
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The same offset is used for both x and y; for example, Height 32 and imageWidth 28
            // give 16 - 14 = 2, which draws the image at (2, 2).
            var x = Height / 2 - imageWidth / 2;
            g.DrawImage(GetCurrentImage(), x, x, TwUtil.GetDPIScaledValue(GetCurrentImage().Width), TwUtil.GetDPIScaledValue(GetCurrentImage().Height));
        }

        private Image GetCurrentImage()
        {
            if (isTurnedOn)
                return Resources.Toggle_On;
            else
                return Resources.Toggle_Off;
        }

        private void ChangeThemeColors(object sender, EventArgs e)
        {
            Invalidate();
            BackColor = currentStyle.GetControlForeColor();
        }
        
        private void OnToggleSwitchClicked(object sender, EventArgs e)
        {
            // Expects the Click arguments to be MouseEventArgs, as a mouse click supplies; only
            // the left button flips the state.
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                isTurnedOn = !isTurnedOn;

                OnEventValueChanged(isTurnedOn);

                this.Invalidate();
            }
        }
    }
}
