/*
 * A NumericUpDown that draws itself: a borderless TextBox stands in for the native edit child, and
 * the spinner child's area is split into an upper and a lower button rectangle that are painted
 * and hit-tested here. Keystrokes are filtered in the text box. Typed text reaches Value only when
 * the control is left, while every Value change is written back to the text. Layout rebuilds the
 * rectangles that painting and clicks use, mouse moves set the hover flags that painting reads,
 * and several focus and mouse events clear those flags. Height is held at a DPI-scaled 32.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;
namespace BelreTo.Controls;

public class TwNumInputBoxNew : NumericUpDown
{
	/// <summary>
	/// Supplies the border color used by DrawBorder.
	/// </summary>
	private ITwStyle twStyle;

	private TextBox inputTextBox;

	/// <summary>
	/// Rebuilt on each layout from the spinner child's position and size, and used both for
	/// hit-testing and for the hover fill.
	/// </summary>
	private Rectangle upButtonRect;

	private Rectangle downButtonRect;

	/// <summary>
	/// OnMouseMove leaves at most one of the two flags true, and DrawButtons fills the rectangle of
	/// whichever flag is set.
	/// </summary>
	private bool upButtonHover;

	private bool downButtonHover;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TwNumInputBoxNew()
	{
		twStyle = new TwDefaultStyle();
		// The borderless text box takes the place of the native edit, Controls[1], which is
		// hidden so that typed keys reach the text box; the spinner is Controls[0].
		inputTextBox = new TextBox();
		inputTextBox.BorderStyle = BorderStyle.None;
		inputTextBox.Text = Value + "";
		inputTextBox.KeyPress += new KeyPressEventHandler(InputTextBox_KeyPress);
		inputTextBox.Resize += new EventHandler(InputTextBox_Resize);
		inputTextBox.LostFocus += new EventHandler(InputTextBox_LostFocus);
		Controls.Add(inputTextBox);
		Controls[1].Visible = false;
		Layout += new LayoutEventHandler(OnLayoutChanged);
		// UserPaint lets OnPaint draw the whole control, and AllPaintingInWmPaint keeps the
		// background clearing in the same paint pass.
		SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InputTextBox_KeyPress(object sender, KeyPressEventArgs e)
	{
		// Control characters such as Backspace pass through before the pattern test.
		if (char.IsControl(e.KeyChar))
		{
			return;
		}
		// A character matching the pattern from c.af.ain(4522) is swallowed, and any other
		// printable character is typed.
		if (Regex.IsMatch(e.KeyChar.ToString(), c.af.ain(4522)))
		{
			e.Handled = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnValueChanged(EventArgs e)
	{
		base.OnValueChanged(e);
		// Keeps the text box in step with Value, including changes made through the buttons or
		// from code.
		inputTextBox.Text = Value + "";
	}

	/// <summary>
	/// Called from OnLeave. The text is applied only if it parses and lies within Minimum..Maximum.
	/// For example, with range 0..100 and Value 5, the input "150" is out of range and "abc" does
	/// not parse, so both leave Value at 5 and reset the text to "5".
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CommitInputText()
	{
		decimal val;
		if (!decimal.TryParse(inputTextBox.Text, out val))
		{
			val = Value;
		}
		if (val >= base.Minimum && val <= base.Maximum)
		{
			Value = val;
		}
		inputTextBox.Text = Value + "";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InputTextBox_Resize(object sender, EventArgs e)
	{
		// The text box width follows the hidden edit child, while its height stays at 28 without
		// DPI scaling.
		inputTextBox.Size = new Size(Controls[1].Width, 28);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnLayoutChanged(object sender, EventArgs e)
	{
		// The text box and the hidden edit move to the same DPI-scaled top offset so they stay
		// aligned, and the button rectangles are then rebuilt from the spinner's new size.
		inputTextBox.Location = new Point(Controls[1].Location.X, TwUtil.GetDPIScaledValue(6));
		Controls[1].Location = new Point(Controls[1].Location.X, TwUtil.GetDPIScaledValue(6));
		upButtonRect = GetUpButtonRect();
		downButtonRect = GetDownButtonRect();
	}

	protected override CreateParams CreateParams
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		get
		{
			CreateParams createParams = base.CreateParams;
			// The fixed height is applied here at window creation and again in SetBoundsCore and
			// OnResize, replacing any requested height.
			createParams.Height = TwUtil.GetDPIScaledValue(32);
			return createParams;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// Entering the parent or the text box means the pointer has left the custom buttons, so
		// hover is cleared.
		// A new handle subscribes again, so the earlier subscription is dropped first.
		Parent.MouseEnter -= new EventHandler(Child_MouseEnter);
		Parent.MouseEnter += new EventHandler(Child_MouseEnter);
		inputTextBox.MouseEnter -= new EventHandler(Child_MouseEnter);
		inputTextBox.MouseEnter += new EventHandler(Child_MouseEnter);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
	{
		// The requested height is discarded, while position and width pass through unchanged.
		height = TwUtil.GetDPIScaledValue(32);
		base.SetBoundsCore(x, y, width, height, specified);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		// The offset of 6 is DPI-scaled, as the one set in OnLayoutChanged.
		Controls[1].Location = new Point(Controls[1].Location.X, TwUtil.GetDPIScaledValue(6));
		Height = TwUtil.GetDPIScaledValue(32);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnPaintBackground(PaintEventArgs e)
	{
		e.Graphics.Clear(Color.White);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnPaint(PaintEventArgs e)
	{
		e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
		e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
		e.Graphics.Clear(Color.White);
		// The order matters: the border comes first, then the button fills, then the arrows, each
		// drawn over the previous layer.
		DrawBorder(e);
		DrawButtons(e);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Rectangle GetUpButtonRect()
	{
		// The spinner child's height is halved, and the up button is its top half, starting at y
		// 0.
		int halfHeight = (int)(Controls[0].Height / 2f);
		return new Rectangle(Controls[0].Location.X, 0, Controls[0].Width, halfHeight);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Rectangle GetDownButtonRect()
	{
		int halfHeight = (int)(Controls[0].Height / 2f);
		// The down button starts one pixel below the half. For example, a spinner height of 24
		// gives up rows 0..11 and down rows 13..24.
		return new Rectangle(Controls[0].Location.X, halfHeight + 1, Controls[0].Width, halfHeight);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Point GetUpArrowLocation()
	{
		int x = Controls[0].Location.X + GetUpButtonRect().Width / 2 - 5;
		// The arrow top sits at a quarter of the half height, so a height of 24 gives 12 / 2 / 2 =
		// 3. Its x is the button centre less 5.
		int y = (int)(Controls[0].Height / 2f) / 2 / 2;
		return new Point(x, y);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Point GetDownArrowLocation()
	{
		int x = Controls[0].Location.X + GetDownButtonRect().Width / 2 - 5;
		int halfHeight = (int)(Controls[0].Height / 2f);
		// The arrow sits at the centre of the lower half less 3, so a height of 24 gives 12 + 6 -
		// 3 = 15.
		int y = halfHeight + halfHeight / 2 - 3;
		return new Point(x, y);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawButtons(PaintEventArgs e)
	{
		// The hover fill is drawn before the arrow images so the arrows stay visible on top of it.
		Brush brush = new SolidBrush(Color.LightGray);
		if (upButtonHover)
		{
			e.Graphics.FillRectangle(brush, upButtonRect);
		}
		if (downButtonHover)
		{
			e.Graphics.FillRectangle(brush, downButtonRect);
		}
		brush.Dispose();
		e.Graphics.DrawImage(Resources.NumInputUp, GetUpArrowLocation());
		e.Graphics.DrawImage(Resources.NumInputDown, GetDownArrowLocation());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawBorder(PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		Brush brush = new SolidBrush(twStyle.GetControlBorderColor());
		using (Pen pen = new Pen(brush, 1f))
		{
			// Width - 1 and Height - 1 keep the one-pixel outline inside the client area.
			graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}
		brush.Dispose();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnMouseClick(MouseEventArgs e)
	{
		base.OnMouseClick(e);
		// The cursor position is read again rather than taken from e. The two rectangles do not
		// overlap, so at most one of UpButton and DownButton runs.
		if (upButtonRect.Contains(PointToClient(Cursor.Position)))
		{
			UpButton();
		}
		if (downButtonRect.Contains(PointToClient(Cursor.Position)))
		{
			DownButton();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		// Each rectangle is tested in turn, and a hit clears the other flag, so the flags never
		// both end true.
		if (upButtonRect.Contains(PointToClient(Cursor.Position)))
		{
			downButtonHover = false;
			upButtonHover = true;
		}
		else
		{
			upButtonHover = false;
		}
		if (downButtonRect.Contains(PointToClient(Cursor.Position)))
		{
			upButtonHover = false;
			downButtonHover = true;
		}
		else
		{
			downButtonHover = false;
		}
		// Repaints on every move so the hover fill follows the cursor.
		Invalidate();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ClearHover()
	{
		upButtonHover = false;
		downButtonHover = false;
		Invalidate();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Child_MouseEnter(object sender, EventArgs e)
	{
		ClearHover();
		// Besides clearing hover, this runs the base Leave handling without committing the typed
		// text as OnLeave does.
		base.OnLeave(e);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnLeave(EventArgs e)
	{
		// The text is committed before the base Leave handling runs, so Leave handlers see the
		// updated Value.
		CommitInputText();
		ClearHover();
		base.OnLeave(e);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnMouseCaptureChanged(EventArgs e)
	{
		// Any change of mouse capture clears hover before the base handling runs.
		ClearHover();
		base.OnMouseCaptureChanged(e);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnLostFocus(EventArgs e)
	{
		ClearHover();
		base.OnLostFocus(e);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InputTextBox_LostFocus(object sender, EventArgs e)
	{
		// Focus leaving the text box clears hover and also runs this control's base LostFocus
		// handling.
		ClearHover();
		base.OnLostFocus(e);
	}
}
