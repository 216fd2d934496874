/*
 * Draws a fixed clockwise-rotate image on a PictureBox after calling TwUtil.MakeTransparentControl
 * with the paint Graphics. Once the control is created, it hooks its parent's Paint event and
 * invalidates itself whenever the parent paints. RefreshClean invalidates unless a paint is in
 * progress.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BelreTo.Utils;
using BelreTo.Properties;

namespace BelreTo.Controls
{
    public class TwRoundButton : PictureBox
    {
        private bool isPainting = false;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if (Parent == null)
            {
                return;
            }

            Parent.Paint += new PaintEventHandler(parent_paint);
        }

        private void parent_paint(object sender, PaintEventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            isPainting = true;

            TwUtil.MakeTransparentControl(this, e.Graphics);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.DrawImage(Resources.RotateClockwiseNoShadow, new PointF(0, 0));

            isPainting = false;
        }

        internal void RefreshClean()
        {
            if (isPainting)
                return;

            Invalidate();
        }
    }
}
