using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using FreeImageAPI;

namespace BelreTo.Controls
{
    // Create a new public class that derives from the PictureBox class.           //
    public class TwSelectablePictureBox : PictureBox
    {
        #region Variables
        // Set the default size of the rectangle.                                   //
        private readonly Size m_vecStandardSize = new Size(8, 8);

        // Set the minimum size of the rectangle.                                   //
        private readonly Size m_vecMinSize = new Size(20, 20);

        // A point to store the mouse position.                                     //
        private Point m_vecMousePosition;

        // Set the nine rectangles.                                                 //
        private RectangleF m_rectSelTopLeft;
        private RectangleF m_rectSelBottomLeft;
        private RectangleF m_rectSelTopRight;
        private RectangleF m_rectSelBottomRight;
        private RectangleF m_rectSelRegion;
        private RectangleF m_rectTop;
        private RectangleF m_rectLeft;
        private RectangleF m_rectRight;
        private RectangleF m_rectBottom;

        // Set the initial size.                                                    //
        private Size m_vecInitialSize;

        // Store the current selection mode. Default is none.                       //
        private eSelectionMode m_eCurrentMode = eSelectionMode.None;
        private eSelectionMode m_eCurrentModeTemp = eSelectionMode.None;

        // Set brushes to be used for drawing.                                      //
        private Brush m_vecWhiteBrush;
        private Brush m_vecBlueBrush;
        private Brush m_vecHashedBrush;

        private Point m_vecMouseDownLocation;
        private bool m_bMouseDown = false;
        private RectangleF m_rectSelectionBegin;
        /* These rectangles are of 8 different types, the top left, the topmiddle,
         * the top right, the right middle, the bottom right, the bottom middle,
         * the bottom left and the left middle. The user will be able
         * to interact with rectangles by drawing new or fixing the existing one.
         * The m_rectSelRegion is the rectangle within which the user can drag the
         * selecting rectangle with the mouse.                                      */
        #endregion

        #region Events
        private static readonly object m_arrSelectionRightClickKey = new object();
        public event EventHandler OnSelectionRightClick
        {
            add
            {
                selectionRightClickEventDelegates.AddHandler(m_arrSelectionRightClickKey, value);
            }
            remove
            {
                selectionRightClickEventDelegates.RemoveHandler(m_arrSelectionRightClickKey, value);
            }
        }
        protected EventHandlerList selectionRightClickEventDelegates = new EventHandlerList();
        #endregion

        #region Properties
        private Cursor m_vecCursor;
        private MouseButtons mouseButton;
        public MouseButtons SelectionMouseButton
        {
            get { return mouseButton; }
            internal set { mouseButton = value; }
        }
        #endregion

        public TwSelectablePictureBox()
        {
            // The selection is filled see-through, so the picture shows under it.
            m_vecWhiteBrush = new SolidBrush(Color.FromArgb(64, Color.White));
            m_vecBlueBrush = new SolidBrush(Color.Blue);
            m_vecHashedBrush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);

            // UpdateSelectionRectangles moves the handles but keeps their size.
            m_rectSelTopLeft.Size = m_vecStandardSize;
            m_rectSelBottomLeft.Size = m_vecStandardSize;
            m_rectSelTopRight.Size = m_vecStandardSize;
            m_rectSelBottomRight.Size = m_vecStandardSize;
            m_rectTop.Size = m_vecStandardSize;
            m_rectLeft.Size = m_vecStandardSize;
            m_rectRight.Size = m_vecStandardSize;
            m_rectBottom.Size = m_vecStandardSize;

            SelectionMouseButton = MouseButtons.Left;
            m_vecCursor = Cursors.Default;
        }

        #region Methods
        /// <summary>
        /// The menu opens at the last right-click point that was inside the selection, as recorded
        /// in OnMouseUp.
        /// </summary>
        internal void ShowContexMenu(ContextMenu thisContextMenu)
        {
            thisContextMenu.Show(this, m_vecMouseDownLocation);
        }

        /// <summary>
        /// When showDimensions is true and there is a background image, the selection is scaled
        /// from control pixels to image pixels. Otherwise it is returned in control coordinates.
        /// </summary>
        internal RectangleF GetRealSelectionRectangleF(bool showDimensions)
        {
            if (showDimensions && BackgroundImage != null)
            {
                // These are image pixels per control pixel along each axis. For example, a
                // 1600x1200 image in an 800x600 control gives 2 and 2, so a selection of
                // (10,20,100,50) is returned as (20,40,200,100).
                double dWidthFraction = (double)BackgroundImage.Size.Width / Width;
                double dHeightFraction = (double)BackgroundImage.Size.Height / Height;
                return new RectangleF((float)(m_rectSelRegion.Location.X * dWidthFraction),
                    (float)(m_rectSelRegion.Location.Y * dHeightFraction),
                    (float)(m_rectSelRegion.Size.Width * dWidthFraction),
                    (float)(m_rectSelRegion.Size.Height * dHeightFraction));
            }
            else
            {
                return m_rectSelRegion;
            }
        }

        /// <summary>
        /// The rectangle is stored as given, without bounds checks and without moving the handles.
        /// Callers need to call UpdateSelectionRectangles and Invalidate themselves.
        /// </summary>
        internal void SetRealSelectionRectangle(RectangleF thisRectangle)
        {
            m_rectSelRegion = thisRectangle;
        }

        internal void ResetRealSelectionRectangle()
        {
            // Only the size is cleared. A zero size is what OnPaint and OnSizeChanged take to mean
            // that there is no selection.
            m_rectSelRegion.Size = new SizeF(0,0);
            Invalidate();
        }

        public RectangleF GetSelectionRectangleF()
        {
            return GetRealSelectionRectangleF(true);
        }

        internal void SetSelectionRectangleF(RectangleF thisRectangle)
        {
            // Get the client area of the control.                          //
            Rectangle rectOriginal = ClientRectangle;

            // Only accept a selection that lies within the client area.    //
            if (rectOriginal.Contains(Rectangle.Round(thisRectangle)))
            {
                m_rectSelRegion = thisRectangle;
                UpdateSelectionRectangles();
                Invalidate();
            }
        }

        #endregion

        #region Event Handlers
        // This is the method to paint the background image and the selectable     //
        // rectangle following the end of a paint event.                            //
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Draw the background image.                                           //
            base.OnPaint(pe);

            // Draw the selection rectangles.                                       //
            if (m_rectSelRegion.Width > 0 && m_rectSelRegion.Height > 0)
            {
                // Get the graphics object from the event.                          //
                Graphics grxInvalidArea = pe.Graphics;

                // The lines are drawn first, so the filled selection and the handles are painted
                // over them.
                DrawConnectingLines(grxInvalidArea);

                grxInvalidArea.FillRectangle(m_vecWhiteBrush, m_rectSelRegion);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectSelTopLeft);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectTop);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectSelTopRight);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectRight);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectSelBottomRight);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectBottom);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectSelBottomLeft);

                grxInvalidArea.FillRectangle(m_vecHashedBrush, m_rectLeft);
            }
        }

        // This is the method to set the selection location and size following //
        // a change in the size of the parent control.                          //
        protected override void OnSizeChanged(EventArgs e)
        {
            // Call the base method.                                            //
            base.OnSizeChanged(e);

            // The selection is rescaled only when one exists. m_vecInitialSize is updated in every
            // case, so the next resize is measured from the current size.
            if (m_rectSelRegion.Size != new Size(0, 0))
            {
                // Compute change in control size                               //
                Size vecNewSize = this.Size;
                // This is the ratio of the new size to the previous one. For example, growing from
                // 400 to 600 wide gives 1.5, so a selection at x 40 with width 100 becomes x 60
                // with width 150.
                double fPercentageChangeWidth = (double)vecNewSize.Width / m_vecInitialSize.Width;
                double fPercentageChangeHeight = (double)vecNewSize.Height / m_vecInitialSize.Height;

                m_rectSelRegion = new RectangleF((float)(m_rectSelRegion.X * fPercentageChangeWidth),
                    (float)(m_rectSelRegion.Y * fPercentageChangeHeight),
                    (float)(m_rectSelRegion.Width * fPercentageChangeWidth),
                    (float)(m_rectSelRegion.Height * fPercentageChangeHeight));

                // The handles follow the selection. Without this step they would be drawn at their
                // old positions.
                UpdateSelectionRectangles();

                // Update the rectangles on the control.                        //
                Invalidate();
            }

            // Update the size of the current control.                          //
            m_vecInitialSize = this.Size;
        }

        // This is the method for resizing, moving or drawing the selection    //
        // following a mouse move.                                              //
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point vecLocation = e.Location;

            // Update the cursor and the selection mode under the mouse.        //
            SetCursorMode(vecLocation);

            // If a handle was grabbed with the left mouse button, resize the   //
            // rectangle along the grabbed edges.                               //
            if ((HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleTop)
                || HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleBottom)
                || HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleRight)
                || HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleLeft))
                && e.Button == MouseButtons.Left)
            {
                // The four deltas start at zero so that edges not being dragged keep their place.
                // Each drag is applied to m_rectSelectionBegin, the rectangle as it was when the
                // button went down, and never to the current one, so errors do not build up over
                // many move events.
                float fYChange = 0f;
                float fXChange = 0f;
                float fHeightChange = 0f;
                float fWidthChange = 0f;

                if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleTop))
                {
                    // Dragging the top edge moves Y and changes the height by opposite amounts, so
                    // the bottom edge stays put. For example, moving the mouse from y 100 to y 90
                    // gives a Y change of -10 and a height change of +10.
                    fYChange = -(m_vecMousePosition.Y - vecLocation.Y);
                    fHeightChange = m_vecMousePosition.Y - vecLocation.Y;
                }
                else if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleBottom))
                {
                    fHeightChange = -(m_vecMousePosition.Y - vecLocation.Y);
                }

                // This is a separate if rather than an else-if after the vertical checks, so a
                // mode that shares bits with both a vertical and a horizontal edge resizes along
                // both axes at once.
                if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleRight))
                {
                    fWidthChange = -(m_vecMousePosition.X - vecLocation.X);
                }
                else if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleLeft))
                {
                    // The left edge works the same way as the top: X and width change by opposite
                    // amounts, so the right edge stays fixed.
                    fXChange = -(m_vecMousePosition.X - vecLocation.X);
                    fWidthChange = m_vecMousePosition.X - vecLocation.X;
                }

                // An edge dragged inwards stops at the minimum size, short of the opposite edge,
                // so the size never turns negative.
                if (fWidthChange < 0f && m_rectSelectionBegin.Size.Width + fWidthChange < m_vecMinSize.Width)
                {
                    fWidthChange = Math.Min(0f, m_vecMinSize.Width - m_rectSelectionBegin.Size.Width);
                    if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleLeft))
                        fXChange = -fWidthChange;
                }
                if (fHeightChange < 0f && m_rectSelectionBegin.Size.Height + fHeightChange < m_vecMinSize.Height)
                {
                    fHeightChange = Math.Min(0f, m_vecMinSize.Height - m_rectSelectionBegin.Size.Height);
                    if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleTop))
                        fYChange = -fHeightChange;
                }

                // Draw the rectangle.                                              //
                m_rectSelRegion.Location = new PointF(m_rectSelectionBegin.X + fXChange, m_rectSelectionBegin.Y + fYChange);
                m_rectSelRegion.Size = new SizeF(m_rectSelectionBegin.Size.Width + fWidthChange, m_rectSelectionBegin.Size.Height + fHeightChange);
            }
            else if (HasFlag(m_eCurrentModeTemp, eSelectionMode.ResizingRectangleMoving) && e.Button == MouseButtons.Left)
            {
                // Move the rectangle with the mouse.                               //
                m_rectSelRegion.Location = new PointF(m_rectSelectionBegin.X + (vecLocation.X - m_vecMousePosition.X), m_rectSelectionBegin.Y + (vecLocation.Y - m_vecMousePosition.Y));
            }
            else if (SelectionMouseButton == e.Button)
            {
                // Draw a new rectangle from the point where the mouse went down.   //
                m_rectSelRegion.Location = new PointF(Math.Min(m_vecMousePosition.X, vecLocation.X), Math.Min(m_vecMousePosition.Y, vecLocation.Y));
                m_rectSelRegion.Size = new Size(Math.Abs(m_vecMousePosition.X - vecLocation.X), Math.Abs(m_vecMousePosition.Y - vecLocation.Y));
            }
            UpdateSelectionRectangles();
            Invalidate();
        }

        // This is the method for handling mouse down events.                   //
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Call the default method.                                         //
            base.OnMouseDown(e);

            m_bMouseDown = true;

            if (SelectionMouseButton == e.Button)
            {
                // Store the selection as it was when the drag began.           //
                m_rectSelectionBegin = m_rectSelRegion;

                // If the mouse is not over the selecting rectangle or one of   //
                // its handles, begin a new selection.                          //
                if (m_eCurrentMode == eSelectionMode.None)
                {
                    this.Cursor = Cursors.Cross;
                    // Setting the size to zero hides the old selection and its handles in OnPaint
                    // until the new drag gives it a size.
                    m_rectSelRegion.Size = new SizeF(0, 0);
                }
            }

            // Keep the selection mode for the duration of the drag.            //
            m_eCurrentModeTemp = m_eCurrentMode;

            // Get the current mouse position.                                  //
            m_vecMousePosition = e.Location;
            Invalidate();
        }

        // This is the method to handle mouse up events.                        //
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            m_bMouseDown = false;

            if (e.Button == MouseButtons.Right)
            {
                // The area test ignores a collapsed selection of one pixel or less, so a
                // right-click there raises no event.
                float fArea = m_rectSelRegion.Width * m_rectSelRegion.Height;
                if (m_rectSelRegion.Contains(e.Location) && fArea > 1)
                {
                    // The click point is stored so ShowContexMenu can open the menu at the place
                    // where the user clicked.
                    m_vecMouseDownLocation = e.Location;
                    EventHandler thisClickHandler;
                    // The handler list is keyed by m_arrSelectionRightClickKey. This is the same
                    // key used by the add and remove accessors of the event.
                    thisClickHandler = (EventHandler)selectionRightClickEventDelegates[m_arrSelectionRightClickKey];
                    if (thisClickHandler != null)
                        thisClickHandler(string.Empty, e);
                }
            }

            // The final rectangle becomes the new starting point for the next drag.
            m_rectSelectionBegin = m_rectSelRegion;

            // The mouse is up, so no selection mode is active any more.            //
            m_eCurrentMode = eSelectionMode.None;
        }

        private void DrawConnectingLines(Graphics grxInvalidArea, Pen thisPen, RectangleF StartRect, RectangleF EndRect)
        {
            PointF vecLocation;
            PointF vecEndLocation;
            // Each line joins the centres of two handles.
            vecLocation = new PointF(StartRect.Location.X + StartRect.Width / 2f, StartRect.Location.Y + StartRect.Height / 2f);
            vecEndLocation = new PointF(EndRect.Location.X + EndRect.Width / 2f, EndRect.Location.Y + EndRect.Height / 2f);
            grxInvalidArea.DrawLine(thisPen, vecLocation, vecEndLocation);
        }

        private void DrawConnectingLines(Graphics grxInvalidArea)
        {
            // The pen is created on each paint and disposed at the end of this method. The brush
            // passed to it is not disposed here.
            Pen vecPen = new Pen(m_vecBlueBrush, 1.5f);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectSelTopLeft, m_rectTop);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectTop, m_rectTop);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectTop, m_rectSelTopRight);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectSelTopRight, m_rectRight);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectRight, m_rectSelBottomRight);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectSelBottomRight, m_rectBottom);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectBottom, m_rectSelBottomLeft);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectLeft, m_rectSelBottomLeft);
            DrawConnectingLines(grxInvalidArea, vecPen, m_rectSelTopLeft, m_rectLeft);
            vecPen.Dispose();
        }

        /// <summary>
        /// This is true when the two modes share any bit, not only when all bits of the second are
        /// set. So a combined mode matches every single-edge mode it shares a bit with.
        /// </summary>
        private bool HasFlag(eSelectionMode thisFirstSelectionMode, eSelectionMode thisSecondSelectionMode)
        {
            return (thisFirstSelectionMode & thisSecondSelectionMode) != 0;
        }

        private void SetCursorMode(Point vecMousePosition)
        {
            // Keep the current mode while the mouse is down.                   //
            if (m_bMouseDown)
                return;

            // The handles are tested before the selection body. Since the handles overlap its
            // edges, a point on an edge resizes the selection instead of moving it. The order
            // among the handles decides which one wins where they overlap.
            if (m_rectSelTopLeft.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeNWSE;
                m_eCurrentMode = eSelectionMode.ResizingRectangleTopLeft;
            }
            else if (m_rectSelBottomRight.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeNWSE;
                m_eCurrentMode = eSelectionMode.ResizingRectangleBottomRight;
            }
            else if (m_rectBottom.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeNS;
                m_eCurrentMode = eSelectionMode.ResizingRectangleBottom;
            }
            else if (m_rectSelBottomLeft.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeNESW;
                m_eCurrentMode = eSelectionMode.ResizingRectangleBottomLeft;
            }
            else if (m_rectLeft.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeWE;
                m_eCurrentMode = eSelectionMode.ResizingRectangleLeft;
            }
            else if (m_rectRight.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeWE;
                m_eCurrentMode = eSelectionMode.ResizingRectangleRight;
            }
            else if (m_rectSelTopRight.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeNESW;
                m_eCurrentMode = eSelectionMode.ResizingRectangleTopRight;
            }
            else if (m_rectTop.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeNS;
                m_eCurrentMode = eSelectionMode.ResizingRectangleTop;
            }
            else if (m_rectSelRegion.Contains(vecMousePosition))
            {
                this.Cursor = Cursors.SizeAll;
                m_eCurrentMode = eSelectionMode.ResizingRectangleMoving;
                // The move start point is refreshed on every hover over the body, so a drag always
                // begins from the current rectangle.
                m_rectSelectionBegin = m_rectSelRegion;
            }
            else
            {
                m_eCurrentMode = eSelectionMode.None;
                // m_vecCursor is the cursor set through SetDrawingInsertMode. Outside the
                // selection the control goes back to it.
                this.Cursor = m_vecCursor;
            }
        }

        #region Rubber Band Methods

        /// <summary>
        /// This returns true whenever the pointer is over the selection or a handle, or a drag has
        /// set a mode that has not yet been cleared by a mouse up.
        /// </summary>
        internal bool IsMouseSelecting()
        {
            if (m_eCurrentMode != eSelectionMode.None)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each handle is centred on a corner or edge midpoint of the selection by subtracting half
        /// its own size. Only the locations change here, and the handle sizes stay as they were.
        /// For example, with a selection at (10,10) and an 8x8 handle, the top-left handle lands at
        /// (6,6).
        /// </summary>
        public void UpdateSelectionRectangles()
        {
            // Update top left rectangle.                                       //
            m_rectSelTopLeft.Location = new PointF(m_rectSelRegion.Location.X - m_rectSelTopLeft.Size.Width / 2f, m_rectSelRegion.Location.Y - m_rectSelTopLeft.Size.Height / 2f);

            // Update top middle rectangle.                                     //
            m_rectTop.Location = new PointF((m_rectSelRegion.Location.X + (m_rectSelRegion.Size.Width / 2f)) - m_rectTop.Size.Width / 2f, m_rectSelRegion.Location.Y - m_rectTop.Size.Height / 2f);

            // Update top right rectangle.                                      //
            m_rectSelTopRight.Location = new PointF(m_rectSelRegion.Location.X + m_rectSelRegion.Size.Width - m_rectSelTopRight.Size.Width / 2f, m_rectSelRegion.Location.Y - m_rectSelTopRight.Size.Height / 2f);

            // Update right middle rectangle.                                   //
            m_rectRight.Location = new PointF(m_rectSelRegion.Location.X + m_rectSelRegion.Size.Width - (m_rectRight.Width / 2f), m_rectSelRegion.Location.Y + (m_rectSelRegion.Size.Height / 2f) - (m_rectRight.Height / 2f));

            // Update bottom right rectangle.                                   //
            m_rectSelBottomRight.Location = new PointF(m_rectSelRegion.Location.X + m_rectSelRegion.Size.Width - (m_rectSelBottomRight.Width / 2f), m_rectSelRegion.Location.Y + m_rectSelRegion.Size.Height - (m_rectSelBottomRight.Height / 2f));

            // Update bottom middle rectangle.                                  //
            m_rectBottom.Location = new PointF(m_rectSelRegion.Location.X + (m_rectSelRegion.Size.Width / 2f) - (m_rectBottom.Width / 2f), m_rectSelRegion.Location.Y + m_rectSelRegion.Size.Height - (m_rectBottom.Height / 2f));

            // Update bottom left rectangle.                                    //
            m_rectSelBottomLeft.Location = new PointF(m_rectSelRegion.Location.X - (m_rectSelBottomLeft.Width / 2f), m_rectSelRegion.Location.Y + m_rectSelRegion.Size.Height - (m_rectSelBottomLeft.Height / 2f));

            // Update left middle rectangle.                                    //
            m_rectLeft.Location = new PointF(m_rectSelRegion.Location.X - (m_rectLeft.Width / 2f), m_rectSelRegion.Location.Y + m_rectSelRegion.Size.Height / 2f - (m_rectLeft.Height / 2f));
        }

        #endregion

        #region Cursor Methods
        internal void SetDrawingInsertMode(Cursor thisCursor)
        {
            m_vecCursor = thisCursor;
        }

        #endregion
        #endregion
    }
}
