namespace BelreTo.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Brushing events for TALBEVANImageControl.
    /// </summary>
    public class TALBEVANBrushEventArgs:EventArgs
    {
        /// <summary>Initializes a new instance of the <see cref="TALBEVANBrushEventArgs"/> class.</summary>
        /// <param name="data">The brush path data.</param>
        public TALBEVANBrushEventArgs(KeyValuePair<Point, Point> data)
        {
            // KeyValuePair and Point are both structs, so the pair is copied into Path. Changing
            // the caller's variable later never alters the path this event reports.
            Path = data;
        }

        /// <summary>
        /// Gets the brush path data from the event.
        /// </summary>
        public KeyValuePair<Point,Point> Path { get; private set; }
    }
}
