using System;

namespace BelreTo.Controls
{
    /// <summary>
    /// What a drag on TwSelectablePictureBox does. Each corner is its two edges together, so
    /// TwSelectablePictureBox.HasFlag matches a corner with both of its edges.
    /// </summary>
    [Flags]
    public enum eSelectionMode
    {
        None = 0,
        ResizingRectangleTop = 1,
        ResizingRectangleBottom = 2,
        ResizingRectangleLeft = 4,
        ResizingRectangleRight = 8,
        ResizingRectangleTopLeft = ResizingRectangleTop | ResizingRectangleLeft,
        ResizingRectangleTopRight = ResizingRectangleTop | ResizingRectangleRight,
        ResizingRectangleBottomLeft = ResizingRectangleBottom | ResizingRectangleLeft,
        ResizingRectangleBottomRight = ResizingRectangleBottom | ResizingRectangleRight,
        ResizingRectangleMoving = 16
    }
}
