/*
 * Defines a divider control whose size follows its orientation. Each setter of Orientation,
 * Thickness or Length stores its value and then calls UpdateSize, which swaps the two dimensions
 * according to the orientation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BelreTo.Controls
{
    public enum TALBEVANOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// A line painted in its BackColor: Thickness across, Length along its Orientation.
    /// </summary>
    public class TwDevider : Control
    {
        private TALBEVANOrientation orientation = TALBEVANOrientation.Horizontal;
        private int thickness = 1;
        private int length = 100;

        public TALBEVANOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; UpdateSize(); }
        }

        public int Thickness
        {
            get { return thickness; }
            set { thickness = value; UpdateSize(); }
        }

        public int Length
        {
            get { return length; }
            set { length = value; UpdateSize(); }
        }

        /// <summary>
        /// With Thickness 2 and Length 100, the control becomes 2×100 when vertical and 100×2 when
        /// horizontal. Nothing calls this until one of the three setters runs, so until then Size
        /// keeps whatever the Control base gives it.
        /// </summary>
        private void UpdateSize()
        {
            if (orientation == TALBEVANOrientation.Vertical)
                Size = new Size(thickness, length);
            else
                Size = new Size(length, thickness);
        }
    }
}
