using System.Windows.Forms;
using BelreTo.Styles;

namespace BelreTo.Controls
{
    /// <summary>
    /// Flat button in the style's colours: the highlight colours when ConfirmButtonStyle is set,
    /// the normal button colours otherwise.
    /// </summary>
    public class TwButton : Button
    {
        private ITwStyle style;
        private bool confirmButtonStyle;

        public TwButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            ApplyStyle();
        }

        /// <summary>
        /// A default style is created on the first read, so TwStyle never returns null.
        /// </summary>
        public ITwStyle TwStyle
        {
            get
            {
                if (style == null)
                {
                    style = new TwDefaultStyle();
                }
                return style;
            }
        }

        public bool ConfirmButtonStyle
        {
            get { return confirmButtonStyle; }
            set { confirmButtonStyle = value; ApplyStyle(); }
        }

        public void SetTwStyle(ITwStyle twStyle)
        {
            style = twStyle;
            ApplyStyle();
        }

        private void ApplyStyle()
        {
            if (confirmButtonStyle)
            {
                BackColor = TwStyle.GetControlHighlightColor();
                ForeColor = TwStyle.GetButtonTextHighlightlColor();
            }
            else
            {
                BackColor = TwStyle.GetButtonNormalColor();
                ForeColor = TwStyle.GetButtonTextNormalColor();
            }
        }
    }
}
