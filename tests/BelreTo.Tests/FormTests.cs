/*
 * Exercises the borderless form classes by building real windows, showing them, then sending them
 * window messages, calling their protected handlers by name through TestUi, and sampling painted
 * pixels. Two private subclasses expose the inherited ContainterForm so tests can measure the
 * content area against the title bar. HitTest packs a client point as screen coordinates into a
 * WM_NCHITTEST message. EdgeCodes runs it at eight points two pixels inside the edges, and the
 * results are compared with ResizeCodes, whose order matches those eight points. Most tests call
 * Application.DoEvents after Show so pending layout and paint messages run before the asserts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using BelreTo.Styles;
using Xunit;

namespace BelreTo.Tests
{
    public class FormTests
    {
        /// <summary>A host program's form: a TwForm with its controls inside ContainterForm.</summary>
        private class HostForm : TwForm
        {
            /// <summary>
            /// Sits directly in the container; its back color shows whether the style reached the
            /// first level.
            /// </summary>
            public readonly TwButton Inside = new TwButton { Text = "Inside" };
            /// <summary>
            /// Sits on a tab page, one level further down, so its back color shows whether styling
            /// walks into tab pages.
            /// </summary>
            public readonly TwButton OnPage = new TwButton { Text = "On page" };
            public readonly TwPageView Page = new TwPageView();

            public HostForm()
            {
                TwFlatTabControl tabs = new TwFlatTabControl { Location = new Point(10, 60), Size = new Size(300, 200) };
                tabs.TabPages.Add("Page");
                tabs.TabPages[0].Controls.Add(OnPage);
                // The panel and combo box carry no asserts; they only put other control types in
                // the tree the styling walk must pass over.
                tabs.TabPages[0].Controls.Add(new TwPanel());
                tabs.TabPages[0].Controls.Add(new TwComboBox());
                ContainterForm.Controls.Add(Inside);
                ContainterForm.Controls.Add(Page);
                ContainterForm.Controls.Add(tabs);
                // Manual start position keeps the Bounds below instead of letting the form be
                // placed by the system; the (50, 50) origin also keeps the packed screen
                // coordinates in HitTest positive.
                StartPosition = FormStartPosition.Manual;
                Bounds = new Rectangle(50, 50, 600, 400);
            }

            /// <summary>
            /// Gives the tests the inherited ContainterForm, which
            /// TwFormAtItsDesignerSizeKeepsItsContentBelowTheTitleBar otherwise reads by
            /// reflection.
            /// </summary>
            public Form Container => ContainterForm;
        }

        private class PlainSizableForm : SizableForm
        {
            public PlainSizableForm(FormBorderStyle style)
            {
                // FormBorderStyleExt carries the requested style; the test below checks that the
                // real window stays borderless while it is set.
                FormBorderStyleExt = style;
                Bounds = new Rectangle(50, 50, 400, 300);
            }

            public Form Container => ContainterForm;
        }

        /// <summary>
        /// Returns the hit-test code the form answers for a client point, by sending WM_NCHITTEST
        /// with the point converted to screen coordinates.
        /// </summary>
        private static int HitTest(Form form, int x, int y)
        {
            Point screen = form.PointToScreen(new Point(x, y));
            // The lParam packs X in the low 16 bits and Y in the high 16 bits, so it holds only
            // for non-negative coordinates under 65536; a screen point (52, 200) becomes (200 <<
            // 16) | 52 = 13107252.
            return (int)TestUi.Send(form, Message.Create(form.Handle, 132, IntPtr.Zero, (IntPtr)((screen.Y << 16) | screen.X))).Result;
        }

        /// <summary>A mouse move inside the form, at the client point that lies where the screen point of an edge would.</summary>
        private static bool MouseMoveReachesForm(Form form)
        {
            // The point lies two pixels inside the left edge, where EdgeCodes expects a resize
            // code, so the check is that a move there still raises MouseMove.
            Point inside = form.PointToScreen(new Point(2, form.Height / 2));
            bool moved = false;
            // The handler is attached before the message is sent and stays attached, so the result
            // is true only if MouseMove fired for this one move.
            form.MouseMove += (s, e) => moved = true;
            TestUi.Send(form, Message.Create(form.Handle, 512, IntPtr.Zero, (IntPtr)((inside.Y << 16) | inside.X)));
            return moved;
        }

        /// <summary>
        /// Probes left, right, top, top-left, top-right, bottom, bottom-left and bottom-right, each
        /// two pixels inside the edge; w - 3 and h - 3 are two pixels in from the last column and
        /// row. For a 400 by 300 form the left probe is (2, 150) and the bottom-right one (397,
        /// 297).
        /// </summary>
        private static int[] EdgeCodes(Form form)
        {
            int w = form.Width, h = form.Height;
            return new[]
            {
                HitTest(form, 2, h / 2), HitTest(form, w - 3, h / 2), HitTest(form, w / 2, 2), HitTest(form, 2, 2),
                HitTest(form, w - 3, 2), HitTest(form, w / 2, h - 3), HitTest(form, 2, h - 3), HitTest(form, w - 3, h - 3)
            };
        }

        /// <summary>
        /// The Win32 hit-test codes HTLEFT through HTBOTTOMRIGHT, in the same order as the probes
        /// in EdgeCodes.
        /// </summary>
        private static readonly int[] ResizeCodes = { 10, 11, 12, 13, 14, 15, 16, 17 };

        [Fact]
        public void SizableFormPaintsItsBorderAroundItsContainer()
        {
            using (PlainSizableForm form = new PlainSizableForm(FormBorderStyle.Sizable))
            {
                form.Show();
                Application.DoEvents();
                // The cast reads Form's own property, whatever SizableForm declares under that
                // name, so the check sees the actual window style: borderless even though Sizable
                // was requested.
                Assert.Equal(FormBorderStyle.None, ((Form)form).FormBorderStyle);
                // The container is embedded as a visible child window rather than a top-level one.
                Assert.False(form.Container.TopLevel);
                Assert.True(form.Container.Visible);
                Assert.Equal(new Padding(3), form.Padding);
                // Pixel (1, 100) lies inside the 3-pixel padding on the left side, where the
                // border is painted in the default style's highlight color, within a tolerance of
                // 5.
                Assert.True(TestUi.Near(new TwDefaultStyle().GetControlHighlightColor(), TestUi.Paint(form).GetPixel(1, 100), 5));

                form.Hide();
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void SizableFormHitTestsEdgesOnlyWhileSizable()
        {
            using (PlainSizableForm sizable = new PlainSizableForm(FormBorderStyle.Sizable))
            using (PlainSizableForm toolWindow = new PlainSizableForm(FormBorderStyle.SizableToolWindow))
            using (PlainSizableForm fixedForm = new PlainSizableForm(FormBorderStyle.FixedSingle))
            {
                sizable.Show();
                toolWindow.Show();
                fixedForm.Show();
                Application.DoEvents();
                // Both sizable styles answer all eight edge probes with the matching resize code.
                Assert.Equal(ResizeCodes, EdgeCodes(sizable));
                Assert.Equal(ResizeCodes, EdgeCodes(toolWindow));
                // A fixed border must give no resize code at any edge, whatever else it answers.
                Assert.DoesNotContain(EdgeCodes(fixedForm), code => code >= 10 && code <= 17);
                // The centre of a 400 by 300 form is not a resize area even on a sizable form.
                Assert.DoesNotContain(HitTest(sizable, 200, 150), ResizeCodes);
                Assert.True(MouseMoveReachesForm(sizable));
            }
        }

        [Fact]
        public void TwFormShowsItsTitleBarAndStylesItsControls()
        {
            using (HostForm form = new HostForm())
            {
                // The style is set before the form is shown; the asserts below expect RedStyle to
                // arrive as a green back color on buttons both in the container and on a tab page.
                form.SetTwStyle(new RedStyle());
                form.Text = "Hello";
                form.Icon = SystemIcons.Application;
                form.Show();
                Application.DoEvents();

                Assert.Equal("Hello", TestUi.Field<Label>(form, "lblTitle").Text);
                Assert.NotNull(TestUi.Field<PictureBox>(form, "pbIcon").BackgroundImage);
                Assert.True(TestUi.Field<Panel>(form, "pnlTitle").Visible);
                // The container fills the form below the title bar with two pixels to spare; the
                // maximize test below shows the two pixels drop out while maximized.
                Assert.Equal(form.Height - TestUi.Field<Panel>(form, "pnlTitle").Height - 2, form.Container.Height);
                Assert.Equal(Color.Green.ToArgb(), form.Inside.BackColor.ToArgb());
                Assert.Equal(Color.Green.ToArgb(), form.OnPage.BackColor.ToArgb());
                Assert.IsType<RedStyle>(form.Page.TwStyle);
                Assert.Equal(ResizeCodes, EdgeCodes(form));

                Panel bar = TestUi.Field<Panel>(form, "pnlTitle");
                Point start = form.Location;
                // Drag on the title bar: press at (100, 10), move to (130, 15) with the button
                // held, release, then move again to (160, 15) after release.
                TestUi.Call(bar, "OnMouseDown", TestUi.Mouse(MouseButtons.Left, 100, 10));
                TestUi.Call(bar, "OnMouseMove", TestUi.Mouse(MouseButtons.Left, 130, 15));
                TestUi.Call(bar, "OnMouseUp", TestUi.Mouse(MouseButtons.Left, 130, 15));
                TestUi.Call(bar, "OnMouseMove", TestUi.Mouse(MouseButtons.Left, 160, 15));
                // Only the move made while the button was held counts, so the form shifts by (30,
                // 5): from (50, 50) to (80, 55); the move after release is ignored.
                Assert.Equal(new Point(start.X + 30, start.Y + 5), form.Location);

                // Clicking the close box closes the shown form, and DoEvents lets the close run
                // through to disposal.
                TestUi.Call(TestUi.Field<PictureBox>(form, "pbClose"), "OnClick", EventArgs.Empty);
                Application.DoEvents();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void TwFormMaximizesFromItsBoxAndBarOnlyWhereAllowed()
        {
            // Mono reports the window state of a shown window from the window manager, which Xvfb
            // lacks, so these forms follow their own state before they are shown.
            using (HostForm form = new HostForm())
            {
                // OnLoad is invoked directly because the form is never shown here.
                TestUi.Call(form, "OnLoad", EventArgs.Empty);
                PictureBox maximize = TestUi.Field<PictureBox>(form, "pbMaximize");
                Panel bar = TestUi.Field<Panel>(form, "pnlTitle");
                TestUi.Call(maximize, "OnClick", EventArgs.Empty);
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
                // OnResize is called by hand so the layout follows the new window state;
                // maximized, the container takes the full height below the bar with no two-pixel
                // gap.
                TestUi.Call(form, "OnResize", EventArgs.Empty);
                Assert.Equal(form.Height - bar.Height, form.Container.Height);
                // A left double click (clicks = 2) on the title bar restores the maximized form.
                TestUi.Call(bar, "OnMouseDoubleClick", TestUi.Mouse(MouseButtons.Left, 50, 10, 2));
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                TestUi.Call(form, "OnResize", EventArgs.Empty);
                Assert.Equal(form.Height - bar.Height - 2, form.Container.Height);
                TestUi.Call(TestUi.Field<PictureBox>(form, "pbMinimize"), "OnClick", EventArgs.Empty);
                Assert.Equal(FormWindowState.Minimized, form.WindowState);
            }

            using (HostForm form = new HostForm { MaximizeBox = false, MinimizeBox = false })
            {
                TestUi.Call(form, "OnLoad", EventArgs.Empty);
                // With MaximizeBox off the maximize box is hidden, but with MinimizeBox off the
                // minimize box is only disabled.
                Assert.False(TestUi.Field<PictureBox>(form, "pbMaximize").Visible);
                Assert.False(TestUi.Field<PictureBox>(form, "pbMinimize").Enabled);
                // A double click on the bar must not maximize a form that does not allow it.
                TestUi.Call(TestUi.Field<Panel>(form, "pnlTitle"), "OnMouseDoubleClick", TestUi.Mouse(MouseButtons.Left, 50, 10, 2));
                Assert.Equal(FormWindowState.Normal, form.WindowState);
            }
        }

        [Fact]
        public void TwFormAtItsDesignerSizeKeepsItsContentBelowTheTitleBar()
        {
            // No Bounds are set, so the form keeps its default size, and the container must still
            // sit below the title bar with the same two-pixel margin.
            using (TwForm form = new TwForm { Text = "Unsized" })
            {
                form.Show();
                Application.DoEvents();
                Form content = TestUi.Field<Form>(form, "ContainterForm");
                Assert.Equal(form.Height - TestUi.Field<Panel>(form, "pnlTitle").Height - 2, content.Height);
            }
        }

        [Fact]
        public void TwFormWithoutTitleBarFillsWithItsContainer()
        {
            using (HostForm form = new HostForm())
            {
                // The title bar is turned off before Show, so the first layout already runs
                // without it.
                form.ShowTitleBar = false;
                form.Show();
                Application.DoEvents();
                Assert.False(TestUi.Field<Panel>(form, "pnlTitle").Visible);
                Assert.Equal(DockStyle.Fill, form.Container.Dock);
                // Without the bar the docked container is six pixels shorter than the client area.
                Assert.Equal(form.ClientSize.Height - 6, form.Container.Height);
            }
        }

        [Fact]
        public void BlankFormStylesButtonsAndPagesAtEveryDepth()
        {
            // The button sits two plain WinForms panels deep, so styling must descend through
            // controls that are not Tw controls themselves.
            TwButton deep = new TwButton();
            Panel outer = new Panel(), inner = new Panel();
            inner.Controls.Add(deep);
            outer.Controls.Add(inner);
            TwPageView page = new TwPageView();
            using (TwBlankForm form = new TwBlankForm())
            {
                form.Controls.Add(outer);
                form.Controls.Add(page);
                form.Controls.Add(new TwPanel());
                form.SetTwStyle(new RedStyle());
                form.Show();
                Application.DoEvents();
                Assert.Equal(Color.Green.ToArgb(), deep.BackColor.ToArgb());
                Assert.IsType<RedStyle>(page.TwStyle);
            }
        }

        [Fact]
        public void AeroFormKeepsItsChildInPlace()
        {
            using (Form child = new Form())
            using (TwSizableAeroForm aero = new TwSizableAeroForm { FormBorderStyle = FormBorderStyle.Sizable, StartPosition = FormStartPosition.Manual })
            {
                // childForm and sizeAndMove are set directly as fields; UpdateChildForm then
                // copies the form's size to the child.
                aero.childForm = child;
                aero.Bounds = new Rectangle(100, 50, 800, 450);
                aero.UpdateChildForm();
                Assert.Equal(new Size(800, 450), child.Size);

                // Without composition the child matches the form exactly, as it moves and is resized.
                child.Location = new Point(108, 51);
                // The sync runs both ways: UpdateLocationFromChild moves the form to the child,
                // and setting the form's Location moves the child.
                aero.UpdateLocationFromChild();
                Assert.Equal(new Point(108, 51), aero.Location);
                aero.Location = new Point(200, 60);
                Assert.Equal(new Point(200, 60), child.Location);

                // Resizing between OnResizeBegin and OnResizeEnd, as a user drag would, keeps the
                // child's size matched to the form.
                TestUi.Call(aero, "OnResizeBegin", EventArgs.Empty);
                aero.Size = new Size(500, 300);
                Assert.Equal(new Size(500, 300), child.Size);
                TestUi.Call(aero, "OnResizeEnd", EventArgs.Empty);

                aero.Show();
                // Once shown, a change to the child's size reaches the form when it is painted, so
                // the form takes the child's 480 by 290.
                child.Size = new Size(480, 290);
                TestUi.Paint(aero);
                Assert.Equal(new Size(480, 290), aero.Size);

                aero.sizeAndMove = true;
                // The point in lParam is (42, 0) and Result is preset to 99; with sizeAndMove set,
                // an unchanged 99 shows the form passed the message on without setting a hit-test
                // code of its own.
                Message hitTest = Message.Create(aero.Handle, 132, IntPtr.Zero, (IntPtr)42);
                hitTest.Result = (IntPtr)99;
                Assert.Equal(99, (int)TestUi.Send(aero, hitTest).Result);
            }
        }

        [Fact]
        public void SizableFormTakesItsTitleAndHitTestsItsEdges()
        {
            using (TwSizableForm form = new TwSizableForm { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(50, 50, 400, 300) })
            {
                // The title is set by the form itself before anything is shown.
                Assert.Equal("BelreTo", form.Text);
                form.Show();
                Application.DoEvents();
                Assert.Equal(ResizeCodes, EdgeCodes(form));
                Assert.True(MouseMoveReachesForm(form));
                // The centre pixel must be painted red, within a tolerance of 5.
                Assert.True(TestUi.Near(Color.Red, TestUi.Paint(form).GetPixel(200, 150), 5));
            }
        }
    }
}
