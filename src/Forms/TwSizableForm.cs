/*
 * Declares the native MARGINS layout used with DwmExtendFrameIntoClientArea, and the form's
 * constructor.
 */
namespace BelreTo.Forms
{
    using System.Windows.Forms;

    public partial class TwSizableForm : Form
    {
        #region Unmanaged code
        /// <summary>
        /// Fields stay in left, right, top, bottom order for interop.
        /// </summary>
        public struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }
        #endregion

        //border width
        private const int BorderWidth = 1;

        public TwSizableForm()
        {
            InitializeComponent();
        }
    }
}
