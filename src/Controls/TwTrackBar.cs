/*
 * A horizontal slider built on TwPanel: an integer Value bounded by MinValue and MaxValue, painted
 * as a two-colour line with a thumb image over it. Mouse down captures the pointer and reuses
 * OnMouseMove, which maps the pointer X to a value and assigns it through the Value setter; the
 * wheel steps by a tenth of the range. The setter clamps the value, raises OnValueChanged from an
 * EventHandlerList keyed by a static object, and invalidates, while SetCurrentValueNoEvent skips
 * the clamp and the event. GetTrackBarLocation places the thumb for painting and for hover
 * hit-testing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BelreTo.Styles;
using BelreTo.Utils;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using BelreTo.Properties;

namespace BelreTo.Controls
{
	public class TwTrackBar : TwPanel
	{
		private const int DefaultHeight = 32;

		private const int CaretMargin = 5;

		/// <summary>
		/// Applied in InitializeComponent; the height part is overridden anyway by SetBoundsCore.
		/// </summary>
		private readonly Size defaultSize = new Size(166, 32);

		private ITwStyle style;

		private int minValue;

		private int maxValue;

		private int currentValue;

		private bool isMouseOverIndicator;

		/// <summary>
		/// Identity key under which handlers are stored in valueChangedEventDelegates; created once
		/// in the static constructor.
		/// </summary>
		private static readonly object ValueChangedEventKey;

		/// <summary>
		/// Created in the instance constructor before anything can subscribe; the add and remove
		/// accessors dereference it.
		/// </summary>
		protected EventHandlerList valueChangedEventDelegates;

		private IContainer components;

		[Category("Style")]
		[Description("Button style settings")]
		public ITwStyle Style
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Lazily falls back to a TwDefaultStyle, so GetCaretColor always has a style to
				// query.
				if (this.style == null)
				{
					this.style = new TwDefaultStyle();
				}
				return this.style;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.style = value;
			}
		}

		[Category("Behavior")]
		[Description("")]
		public int MinValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.minValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting a bound does not re-clamp the current value or repaint; the new bound
				// applies from the next Value assignment.
				this.minValue = value;
			}
		}

		[Description("")]
		[Category("Behavior")]
		public int MaxValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.maxValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.maxValue = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCurrentValueNoEvent(int value)
		{
			this.currentValue = value;
			this.Invalidate();
			this.Refresh();
		}

		[Category("Behavior")]
		[Description("")]
		public int Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.currentValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Clamps into range, e.g. with bounds 0 and 100, assigning 150 stores 100 and
				// reports the old value and 100.
				if (value > this.MaxValue)
				{
					value = this.MaxValue;
				}
				else if (value < this.MinValue)
				{
					value = this.MinValue;
				}
				int oldValue = this.currentValue;
				this.currentValue = value;
				// Fires on every assignment, even when the clamped value equals the old one.
				this.RaiseValueChanged(oldValue, value);
				this.Invalidate();
			}
		}

		public event EventHandler<TALBEVANTrackBarEventArgs> OnValueChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.valueChangedEventDelegates.AddHandler(TwTrackBar.ValueChangedEventKey, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.valueChangedEventDelegates.RemoveHandler(TwTrackBar.ValueChangedEventKey, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseValueChanged(int oldValue, int newValue)
		{
			EventHandler<TALBEVANTrackBarEventArgs> eventHandler = (EventHandler<TALBEVANTrackBarEventArgs>)this.valueChangedEventDelegates[TwTrackBar.ValueChangedEventKey];
			if (eventHandler != null)
			{
				eventHandler(this, new TALBEVANTrackBarEventArgs(oldValue, newValue));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetValueRange()
		{
			return Math.Abs(this.maxValue - this.minValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetPixelTrackBarRatio()
		{
			return (this.Width - 20) / this.GetValueRange();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// Integer arithmetic evaluated left to right: one wheel notch of 120 over a 0 to 100
			// range gives 1 * 100 / 10 = 10, and a partial delta below 120 gives 0, so no change.
			int delta = e.Delta / 120 * (this.MaxValue - this.MinValue) / 10;
			int newValue = this.Value + delta;
			if (newValue < this.MinValue)
			{
				this.Value = this.MinValue;
			}
			else if (newValue > this.MaxValue)
			{
				this.Value = this.MaxValue;
			}
			else
			{
				this.Value = newValue;
			}
			this.Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.Invalidate();
			base.OnMouseUp(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Invalidate();
			}
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				// Capturing keeps move events coming while the button is held, and calling
				// OnMouseMove immediately jumps the thumb to the click point.
				this.Capture = true;
				this.OnMouseMove(e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this.Capture && e.Button == MouseButtons.Left)
			{
				// Maps pointer X linearly onto the range, e.g. width 166 and range 0 to 100 give a
				// ratio of 100 / 156, so X 78 becomes 50.
				float ratio = (float)(this.MaxValue - this.MinValue) / (this.Width - 10);
				this.Value = (int)(e.X * ratio + this.MinValue);
				if (this.Value <= this.MinValue)
				{
					this.Value = this.MinValue;
				}
				else if (this.Value >= this.MaxValue)
				{
					this.Value = this.MaxValue;
				}
			}
			// Runs after the value update, so hover is tested against the thumb at its new
			// position.
			this.isMouseOverIndicator = this.GetTrackBarRect().Contains(e.Location);
			this.Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Any requested height is replaced by the DPI-scaled default height; only width and
			// position follow the caller.
			height = TwUtil.GetDPIScaledValue(DefaultHeight);
			base.SetBoundsCore(x, y, width, height, specified);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseLeave(EventArgs e)
		{
			// Hover and pressed visuals are reset when the pointer leaves the control, so the
			// thumb does not stay highlighted; losing focus resets them in OnLostFocus.
			this.isMouseOverIndicator = false;
			base.OnMouseLeave(e);
			this.Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			// Clearing hover when capture ends stops the thumb from keeping the hover image after
			// a drag that ended elsewhere.
			this.isMouseOverIndicator = false;
			base.OnMouseCaptureChanged(e);
			this.Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLostFocus(EventArgs e)
		{
			this.isMouseOverIndicator = false;
			base.OnLostFocus(e);
			this.Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPaint(PaintEventArgs e)
		{
			// The line is drawn first so the thumb image paints over the point where the two
			// segments meet.
			this.DrawCaret(e);
			this.DrawBackground(e);
			base.OnPaint(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawBackground(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Image trackBarImage = this.GetTrackBarImage();
			Point trackBarLocation = this.GetTrackBarLocation();
			graphics.DrawImage(trackBarImage, trackBarLocation.X, trackBarLocation.Y, TwUtil.GetDPIScaledValue(trackBarImage.Width), TwUtil.GetDPIScaledValue(trackBarImage.Height));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Rectangle GetTrackBarRect()
		{
			// The thumb is drawn at its image size scaled for DPI, and hit-tested the same.
			Image trackBarImage = this.GetTrackBarImage();
			return new Rectangle(this.GetTrackBarLocation(), new Size(TwUtil.GetDPIScaledValue(trackBarImage.Width), TwUtil.GetDPIScaledValue(trackBarImage.Height)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Point GetTrackBarLocation()
		{
			// Multiplies before dividing to keep integer precision, e.g. value 50 in 0 to 100 on a
			// track of 156 pixels gives 50 * 156 / 100 = 78.
			int x = (this.Value - this.MinValue) * (this.Width - TwUtil.GetDPIScaledValue(CaretMargin) * 2) / (this.MaxValue - this.MinValue);
			// Centres the scaled thumb vertically: half the control height minus half the scaled
			// image height.
			int y = this.Height / 2 - TwUtil.GetDPIScaledValue(this.GetTrackBarImage().Height) / 2;
			return new Point(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Image GetTrackBarImage()
		{
			// Checks run in priority order: disabled and dragging share the pressed image, then
			// hover, then the normal image.
			if (!this.Enabled)
			{
				return Resources.TrackBarIndicatorPressed;
			}
			if (this.Capture)
			{
				return Resources.TrackBarIndicatorPressed;
			}
			if (this.isMouseOverIndicator)
			{
				return Resources.TrackBarIndicatorHover;
			}
			return Resources.TrackBarIndicator;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawCaret(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Point trackBarLocation = this.GetTrackBarLocation();
			// The filled part, from the left margin to the thumb, uses the style highlight colour
			// when enabled.
			Brush brush = new SolidBrush(this.GetCaretColor());
			using (Pen pen = new Pen(brush, TwUtil.GetDPIScaledValue(2)))
			{
				e.Graphics.DrawLine(pen, CaretMargin, this.Height / 2, trackBarLocation.X, this.Height / 2);
			}
			brush.Dispose();
			// The remaining part, from the thumb to the right margin, is always gray.
			brush = new SolidBrush(Color.Gray);
			using (Pen pen = new Pen(brush, TwUtil.GetDPIScaledValue(2)))
			{
				e.Graphics.DrawLine(pen, trackBarLocation.X, this.Height / 2, this.Width - CaretMargin, this.Height / 2);
			}
			brush.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Color GetCaretColor()
		{
			// Disabled controls draw the filled part in gray instead of the style colour.
			if (this.Enabled)
			{
				return this.Style.GetControlHighlightColor();
			}
			return Color.Gray;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TwTrackBar_Disposed(object sender, EventArgs e)
		{
			if (this.Parent != null)
			{
				this.BackColor = this.Parent.BackColor;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "TwTrackBar";
			this.Size = this.defaultSize;
			this.ResumeLayout(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TwTrackBar()
		{
			this.valueChangedEventDelegates = new EventHandlerList();
			// Default range is 0 to 100; the current value keeps its default of 0.
			this.minValue = 0;
			this.maxValue = 100;
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static TwTrackBar()
		{
			// A fresh object guarantees a key that no other event can share.
			TwTrackBar.ValueChangedEventKey = new object();
		}
	}
}
