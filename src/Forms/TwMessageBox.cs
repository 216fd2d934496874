using System.Windows.Forms;

namespace BelreTo.Forms
{
    /// <summary>
    /// Message box of the library; the framework's MessageBox shows it.
    /// </summary>
    public static class TwMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
