/*
 * Asks the Desktop Window Manager to draw a frame shadow around a Form by setting one window
 * attribute and then extending the frame by zero margins. DropShadowToWindow is the public entry
 * and ignores the outcome. OnWindowEvent has an event-handler shape and applies the same steps to
 * its sender.
 */
using System;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelreTo.Forms
{
    public static class DwmDropShadow
    {
        [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        [DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref Margins margins);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DropShadowToWindow(Form window) => ApplyDropShadow(window);

        /// <summary>
        /// The cast throws InvalidCastException if the handler is attached to an event whose sender
        /// is not a Form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnWindowEvent(object sender, EventArgs e) => ApplyDropShadow((Form) sender);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ApplyDropShadow(Form window)
        {
            bool result;
            // Any exception, for example while creating the handle, is reported as false.
            try
            {
                int value = 2;
                // Reading Handle creates the window handle if it does not exist yet. The size 4 is
                // the byte size of the int passed by reference. A return of 0 means success.
                if (DwmSetWindowAttribute(window.Handle, 2, ref value, 4) == 0)
                {
                    Margins margins = new Margins() { Bottom = 0, Left = 0, Right = 0, Top = 0 };
                    result = DwmExtendFrameIntoClientArea(window.Handle, ref margins) == 0;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
