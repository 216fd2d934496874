/*
 * Keeps an owned childForm laid over this form and syncs their size and place both ways. With
 * composition on and a sizable border, the child is inset 8 left and 1 top and is 16 narrower and
 * 9 shorter; otherwise it matches this form exactly. Moving this form moves the child, and user
 * drags resize the child. Each paint regrows this form from the child and, under composition,
 * applies DwmDropShadow. The handlers read childForm, so it must be assigned before they run.
 */
using System.ComponentModel;

using System.Windows.Forms;

using System;

using System.Drawing;

using System.Runtime.CompilerServices;

using BelreTo.Utils;

namespace BelreTo.Forms
{
public class TwSizableAeroForm : Form
{
    /// <summary>
    /// Shared by every sync method; its size and location are both read and written here.
    /// </summary>
    internal Form childForm;

    /// <summary>
    /// While true, WndProc drops message 132 without passing it to the base handler.
    /// </summary>
    internal bool sizeAndMove;

    /// <summary>
    /// True only between OnResizeBegin and OnResizeEnd, so OnResize pushes size to the child during
    /// a user drag but not when Form_Paint sets Size.
    /// </summary>
    private bool resizing;

    private IContainer components;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TwSizableAeroForm()
    {
        this.InitializeComponent();
        this.Paint += new PaintEventHandler(this.Form_Paint);
        this.Move += new EventHandler(this.Form_Move);
    }

    /// <summary>
    /// Inverse of UpdateChildForm: a child at (108, 51) places this form at (100, 50) when
    /// composition is on and the border is sizable; otherwise the form takes the child's location.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void UpdateLocationFromChild()
    {
        if (this.HasMargins())
        {
            this.Location = new Point(this.childForm.Location.X - 8, this.childForm.Location.Y - 1);
            return;
        }
        this.Location = this.childForm.Location;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void UpdateChildForm()
    {
        if (this.HasMargins())
        {
            // Example with margins: a 800x450 form at (100, 50) gives a 784x441 child at (108,
            // 51).
            this.childForm.Size = new Size(this.Size.Width - 16, this.Size.Height - 9);
            this.childForm.Location = new Point(this.Location.X + 8, this.Location.Y + 1);
        }
        else
        {
            this.childForm.Size = this.Size;
            this.childForm.Location = this.Location;
        }
        // Raises the child above this form after it has been placed.
        this.childForm.BringToFront();
    }

    /// <summary>
    /// The child is kept inside margins only when composition is on and the border is sizable;
    /// otherwise it matches this form exactly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool HasMargins()
    {
        return TwUtil.IsAeroEnabled() && this.FormBorderStyle == FormBorderStyle.Sizable;
    }

    /// <summary>
    /// Regrows this form from the child's size on each paint, so a child change in size is followed
    /// on the next redraw. The margins are those UpdateChildForm leaves.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Form_Paint(object sender, EventArgs e)
    {
        Size margin = this.HasMargins() ? new Size(16, 9) : Size.Empty;
        this.Size = new Size(this.childForm.Size.Width + margin.Width, this.childForm.Size.Height + margin.Height);
        if (TwUtil.IsAeroEnabled())
        {
            DwmDropShadow.DropShadowToWindow(this);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        // The child is laid out again only when focus arrives while the child is minimized.
        if (this.childForm.WindowState == FormWindowState.Minimized)
        {
            this.UpdateChildForm();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnResizeBegin(EventArgs e)
    {
        base.OnResizeBegin(e);
        this.resizing = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnResizeEnd(EventArgs e)
    {
        base.OnResizeEnd(e);
        this.resizing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnResize(EventArgs e)
    {
        if (this.resizing)
        {
            // Same 16x9 margin as UpdateChildForm. For example, a drag to 900x500 makes the child
            // 884x491.
            Size margin = this.HasMargins() ? new Size(16, 9) : Size.Empty;
            this.childForm.Size = new Size(this.Size.Width - margin.Width, this.Size.Height - margin.Height);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AuraDockPanel_DockChanged(object sender, EventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Form_Move(object sender, EventArgs e)
    {
        // The child keeps the place UpdateChildForm gives it.
        Size margin = this.HasMargins() ? new Size(8, 1) : Size.Empty;
        this.childForm.Location = new Point(this.Location.X + margin.Width, this.Location.Y + margin.Height);
    }

    protected override CreateParams CreateParams
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (TwUtil.IsAeroEnabled())
            {
                CreateParams aeroParams = base.CreateParams;
                // Under composition, one style bit is cleared from the window style.
                aeroParams.Style = aeroParams.Style & ~4194304;
                return aeroParams;
            }
            CreateParams shadowParams = base.CreateParams;
            // Without composition, 131072 (named CS_DROPSHADOW in TwSizableForm) is added to the
            // class style instead.
            shadowParams.ClassStyle = shadowParams.ClassStyle | 131072;
            return shadowParams;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void WndProc(ref Message m)
    {
        // This check comes before base.WndProc, so while sizeAndMove is set the base handler never
        // sees message 132.
        if (m.Msg == 132 && this.sizeAndMove)
        {
            return;
        }
        base.WndProc(ref m);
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
        this.components = new Container();
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(800, 450);
        this.Text = "";
    }
}
}
