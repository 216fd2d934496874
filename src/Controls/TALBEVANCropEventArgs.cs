namespace BelreTo.Controls
{
    using System;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Cropping events for TALBEVANImageControl.
    /// </summary>
    public class TALBEVANCropEventArgs:EventArgs
    {
        /// <summary>
        /// Gets the cropping data from the event.
        /// </summary>
        public RectangleF Data { get; private set; }
    }
}
