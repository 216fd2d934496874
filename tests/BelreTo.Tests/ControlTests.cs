/*
 * Checks the library's controls inside hosted windows. Each test creates controls, hosts them with
 * TestUi.Host and drives them by setting properties or calling their protected event methods by
 * name through TestUi.Call. The tests then assert on properties, counts of raised events or pixels
 * of a rendered bitmap. Colours are compared with one shared TwDefaultStyle instance, often with a
 * tolerance through TestUi.Near, because edge pixels can blend. MeasuredWidth and HasDarkPixel are
 * local helpers for expected text widths and for detecting drawn text or strokes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Styles;
using Xunit;

namespace BelreTo.Tests
{
    public class ControlTests
    {
        private static readonly TwDefaultStyle Style = new TwDefaultStyle();

        /// <summary>
        /// Measures with GDI+ on a throwaway 1×1 bitmap and truncates the result, so a text width
        /// of 97.6 counts as 97. Expected control widths are built from this value.
        /// </summary>
        private static int MeasuredWidth(string text, Font font)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
                return (int)g.MeasureString(text, font).Width;
        }

        /// <summary>
        /// Scans every pixel of area, counting brightness below 0.3 as dark, such as text or black
        /// strokes on a light face. It stops at the first dark pixel and returns false for an empty
        /// area.
        /// </summary>
        private static bool HasDarkPixel(Bitmap bitmap, Rectangle area)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.3f)
                        return true;
            return false;
        }

        [Fact]
        public void FlatButtonShowsImageStyleHoverBorderAndClicks()
        {
            TwFlatButton button = new TwFlatButton { Text = "Go", ButtonImage = UtilTests.Filled(16, 16, Color.Blue) };
            using (TestUi.Host(button))
            {
                Assert.Equal(Style.GetControlForeColor().ToArgb(), button.BackColor.ToArgb());
                Bitmap face = TestUi.Paint(button);
                // Four pixels above the centre must be the blue image, and the far left edge must
                // be the plain fore colour. After a mouse enter that edge must differ, which shows
                // a hover border.
                Assert.Equal(Color.Blue.ToArgb(), face.GetPixel(button.Width / 2, button.Height / 2 - 4).ToArgb());
                Assert.True(TestUi.Near(Style.GetControlForeColor(), face.GetPixel(1, button.Height / 2), 5));

                TestUi.Call(button, "OnMouseEnter", EventArgs.Empty);
                Assert.False(TestUi.Near(Style.GetControlForeColor(), TestUi.Paint(button).GetPixel(1, button.Height / 2), 5));

                int clicks = 0;
                button.Click += (s, e) => clicks++;
                // PerformClick must raise Click exactly once.
                button.PerformClick();
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void ButtonPaintsNormalAndConfirmStyleAndFollowsANewStyle()
        {
            TwButton normal = new TwButton { Text = "No" };
            TwButton confirm = new TwButton { Text = "Yes", ConfirmButtonStyle = true };
            using (TestUi.Host(normal, confirm))
            {
                Assert.Equal(Style.GetButtonNormalColor().ToArgb(), normal.BackColor.ToArgb());
                Assert.Equal(Style.GetControlHighlightColor().ToArgb(), confirm.BackColor.ToArgb());
                // Confirm style uses the highlight back colour and white text.
                Assert.Equal(Color.White.ToArgb(), confirm.ForeColor.ToArgb());

                // After the new style is applied, pixel (3,3) must be red on the confirm button
                // and green on the normal one.
                confirm.SetTwStyle(new RedStyle());
                normal.SetTwStyle(new RedStyle());
                Assert.True(TestUi.Near(Color.Red, TestUi.Paint(confirm).GetPixel(3, 3), 5));
                Assert.True(TestUi.Near(Color.Green, TestUi.Paint(normal).GetPixel(3, 3), 5));
            }
        }

        [Fact]
        public void FlatTabControlDrawsTabsWithHighlightUnderTheSelected()
        {
            TwFlatTabControl tabs = new TwFlatTabControl { Location = new Point(30, 20), Size = new Size(400, 200) };
            tabs.TabPages.Add("First");
            tabs.TabPages.Add("Second");
            using (TestUi.Host(tabs))
            {
                // The page area the native control asks for is widened in the control's own
                // coordinates, wherever the control stands (TCM_ADJUSTRECT).
                IntPtr rect = Marshal.AllocHGlobal(16);
                Marshal.Copy(new[] { 0, 0, tabs.Width, tabs.Height }, 0, rect, 4);
                TestUi.Send(tabs, Message.Create(tabs.Handle, 0x1328, IntPtr.Zero, rect));
                int[] adjusted = new int[4];
                Marshal.Copy(rect, adjusted, 0, 4);
                Marshal.FreeHGlobal(rect);
                // For this 400×200 control, the rectangle 0,0,400,200 must come back as
                // -3,-5,410,204. Its left and top move out by 3 and 5, and its right and bottom
                // grow by 10 and 4.
                Assert.Equal(new[] { -3, -5, tabs.Width + 10, tabs.Height + 4 }, adjusted);

                Bitmap face = TestUi.Paint(tabs);
                Rectangle selected = tabs.GetTabRect(0);
                Rectangle other = tabs.GetTabRect(1);
                // Each tab is sampled 8 pixels above its bottom. The first tab, which is selected,
                // must show the highlight there, and the second tab the plain fore colour.
                Assert.True(TestUi.Near(Style.GetControlHighlightColor(), face.GetPixel(selected.Left + selected.Width / 2, selected.Bottom - 8), 10));
                Assert.True(TestUi.Near(Style.GetControlForeColor(), face.GetPixel(other.Left + other.Width / 2, other.Bottom - 8), 10));
                Assert.Equal(Style.GetFlatTabPageColor().ToArgb(), tabs.TabPages[1].BackColor.ToArgb());
            }
        }

        [Fact]
        public void FlatTabControlCollapsesRestoresAndRemovesByText()
        {
            TwFlatTabControl tabs = new TwFlatTabControl();
            tabs.TabPages.Add("First");
            tabs.TabPages.Add("Second");
            tabs.TabPages.Add("Third");
            using (TestUi.Host(tabs))
            {
                Size shown = tabs.ItemSize;
                tabs.ShowTabItems = false;
                // Hiding the tab items shrinks ItemSize to 0×1, and showing them again restores
                // the size it had before.
                Assert.Equal(new Size(0, 1), tabs.ItemSize);
                tabs.ShowTabItems = true;
                Assert.Equal(shown, tabs.ItemSize);

                tabs.RemoveTabePage("Second");
                // Removing a page is matched by its text, and an unknown text changes nothing and
                // does not throw.
                tabs.RemoveTabePage("Missing");
                Assert.Equal(new[] { "First", "Third" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
            }
        }

        [Fact]
        public void CheckBoxTogglesOnLeftClickOnlyAndSizesFromText()
        {
            TwCheckBox box = new TwCheckBox { Text = "Remember" };
            int raised = 0;
            box.OnValueChanged += (s, e) => raised++;
            using (TestUi.Host(box))
            {
                box.Text = "Remember this choice";
                // The width is 10 plus the truncated text width, and the tooltip carries the full
                // text.
                Assert.Equal(10 + MeasuredWidth(box.Text, box.Font), box.Width);
                Assert.Equal("Remember this choice", TestUi.Field<ToolTip>(box, "m_ToolTip").GetToolTip(box));

                // A right click must neither toggle the value nor raise the event.
                TestUi.Call(box, "OnClick", TestUi.Mouse(MouseButtons.Right));
                Assert.False(box.Value);
                Assert.Equal(0, raised);

                TestUi.Call(box, "OnClick", TestUi.Mouse(MouseButtons.Left));
                Assert.True(box.Value);
                Assert.Equal(1, raised);

                // Setting Value from code also raises OnValueChanged, which brings the count to 2.
                box.Value = false;
                Assert.Equal(2, raised);
            }
        }

        [Fact]
        public void ToggleSwitchTogglesOnLeftClickAndTakesThePicturesWidth()
        {
            TwToggleSwitch toggle = new TwToggleSwitch();
            int raised = 0;
            toggle.OnValueChanged += (s, e) => raised++;
            using (TestUi.Host(toggle))
            {
                // The width is the width of the Toggle_Off picture plus 10. A left click turns the
                // switch on, a right click leaves it on, and the code change back to false makes
                // the second event.
                Assert.Equal(Properties.Resources.Toggle_Off.Width + 10, toggle.Width);
                TestUi.Call(toggle, "OnClick", TestUi.Mouse(MouseButtons.Left));
                Assert.True(toggle.Value);
                TestUi.Call(toggle, "OnClick", TestUi.Mouse(MouseButtons.Right));
                Assert.True(toggle.Value);
                toggle.Value = false;
                Assert.Equal(2, raised);
            }
        }

        [Fact]
        public void RadioButtonPaintsCheckedAndHoveredCircles()
        {
            TwRadioButton radio = new TwRadioButton();
            radio.Text = "Pick me";
            radio.Location = new Point(10, 10);
            using (TestUi.Host(radio))
            {
                // The width is 32 plus the truncated text width, and the text lies right of x 34.
                Assert.Equal(32 + MeasuredWidth(radio.Text, radio.Font), radio.Width);
                Assert.True(HasDarkPixel(TestUi.Paint(radio), new Rectangle(34, 0, radio.Width - 34, 32)));

                // Pixel (6,16) is black while unchecked. Once checked, the centre (16,16) turns
                // black and (6,16) shows the highlight. Hovering turns (6,16) black again, and a
                // left mouse down brings the highlight back.
                Assert.True(TestUi.Near(Color.Black, TestUi.Paint(radio).GetPixel(6, 16)));
                radio.Checked = true;
                Bitmap face = TestUi.Paint(radio);
                Assert.True(TestUi.Near(Color.Black, face.GetPixel(16, 16)));
                Assert.True(TestUi.Near(Style.GetControlHighlightColor(), face.GetPixel(6, 16)));

                TestUi.Call(radio, "OnMouseEnter", EventArgs.Empty);
                Assert.True(TestUi.Near(Color.Black, TestUi.Paint(radio).GetPixel(6, 16)));
                TestUi.Call(radio, "OnMouseDown", TestUi.Mouse(MouseButtons.Left));
                Assert.True(TestUi.Near(Style.GetControlHighlightColor(), TestUi.Paint(radio).GetPixel(6, 16)));
            }
        }

        [Fact]
        public void ComboBoxListsItemsAndShowsTheSelectedAsPrompt()
        {
            TwComboBox combo = new TwComboBox();
            combo.Items.AddRange(new object[] { "Apple", "Banana" });
            using (TestUi.Host(combo))
            {
                combo.SelectedIndex = 1;
                // Selecting index 1 copies "Banana" into PromptText.
                Assert.Equal("Banana", combo.PromptText);
                TestUi.Call(combo, "OnMouseLeave", EventArgs.Empty);
                Bitmap face = TestUi.Paint(combo);
                // The text must be drawn inside the face, inset by 2 pixels and leaving out the
                // rightmost 20. The 2×2 corner must stay light.
                Assert.True(HasDarkPixel(face, new Rectangle(2, 2, combo.Width - 22, combo.Height - 4)));
                Assert.False(HasDarkPixel(face, new Rectangle(0, 0, 2, 2)));

                TestUi.Call(combo, "OnMouseMove", TestUi.Mouse(MouseButtons.None));
                // After a mouse move, the pixel at (1,1) must be darker than in the earlier paint
                // taken after the mouse left.
                Assert.True(TestUi.Paint(combo).GetPixel(1, 1).GetBrightness() < face.GetPixel(1, 1).GetBrightness());

                using (Bitmap item = new Bitmap(combo.Width, 20))
                using (Graphics g = Graphics.FromImage(item))
                {
                    g.Clear(Color.White);
                    // Drawing item 0 into a 20-pixel-high strip must leave dark text pixels.
                    TestUi.Call(combo, "OnDrawItem", new DrawItemEventArgs(g, combo.Font, new Rectangle(0, 0, combo.Width, 20), 0, DrawItemState.None));
                    Assert.True(HasDarkPixel(item, new Rectangle(0, 0, combo.Width, 20)));
                }

                combo.PromptText = "  Cherry ";
                // PromptText trims the value it is given.
                Assert.Equal("Cherry", combo.PromptText);
            }
        }

        [Fact]
        public void TextBoxPassesTextAndShowsEditableOrReadOnly()
        {
            TwTextBox text = new TwTextBox { Width = 150 };
            using (TestUi.Host(text))
            {
                TextBox inner = (TextBox)text.Controls[0];
                text.Text = "Hello";
                Assert.Equal("Hello", inner.Text);
                text.Height = 100;
                // The height stays at 32 whatever is asked.
                Assert.Equal(32, text.Height);

                TestUi.Paint(text);
                // The inner box is white while editable and light grey while read-only. When
                // disabled, the outer control's own back colour turns light grey.
                Assert.Equal(Color.White.ToArgb(), inner.BackColor.ToArgb());
                text.ReadOnly = true;
                Assert.True(inner.ReadOnly);
                TestUi.Paint(text);
                Assert.Equal(Color.LightGray.ToArgb(), inner.BackColor.ToArgb());
                text.ReadOnly = false;
                text.Enabled = false;
                TestUi.Paint(text);
                Assert.Equal(Color.LightGray.ToArgb(), text.BackColor.ToArgb());
            }
        }

        [Fact]
        public void NumInputStepsThroughItsDrawnArrowsWithinRange()
        {
            TwNumInputBoxNew number = new TwNumInputBoxNew { Location = new Point(20, 20), Width = 120, Minimum = 0, Maximum = 5, Value = 4 };
            using (TestUi.Host(number))
            {
                // The inner text box is the third child control.
                TextBox input = (TextBox)number.Controls[2];
                Assert.Equal("4", input.Text);
                Rectangle up = TestUi.Field<Rectangle>(number, "upButtonRect");
                Rectangle down = TestUi.Field<Rectangle>(number, "downButtonRect");

                // Cursor.Position moves the real pointer over the up arrow before the clicks. Two
                // clicks from 4 with Maximum 5 stop at 5, and the text follows.
                Cursor.Position = number.PointToScreen(new Point(up.X + up.Width / 2, up.Y + up.Height / 2));
                TestUi.Call(number, "OnMouseClick", TestUi.Mouse(MouseButtons.Left));
                TestUi.Call(number, "OnMouseClick", TestUi.Mouse(MouseButtons.Left));
                Assert.Equal(5, number.Value);
                Assert.Equal("5", input.Text);

                Cursor.Position = number.PointToScreen(new Point(down.X + down.Width / 2, down.Y + down.Height / 2));
                TestUi.Call(number, "OnMouseClick", TestUi.Mouse(MouseButtons.Left));
                // One click on the down arrow goes from 5 to 4.
                Assert.Equal(4, number.Value);
            }
        }

        [Fact]
        public void NumInputCommitsGoodTextAndPutsBackTheRest()
        {
            TwNumInputBoxNew number = new TwNumInputBoxNew { Minimum = 0, Maximum = 5, Value = 1 };
            using (TestUi.Host(number))
            {
                TextBox input = (TextBox)number.Controls[2];
                // A click on the text area reaches the box the code reads, not the native edit.
                Assert.Same(input, number.GetChildAtPoint(new Point(input.Left + 5, input.Top + 5), GetChildAtPointSkip.Invisible));
                input.Text = "3";
                TestUi.Call(number, "OnLeave", EventArgs.Empty);
                Assert.Equal(3, number.Value);

                // The bad inputs are text, empty, above Maximum 5 and below Minimum 0. Each is
                // rejected on leave, Value stays 3 and the text is put back to "3".
                foreach (string bad in new[] { "abc", "", "9", "-1" })
                {
                    input.Text = bad;
                    TestUi.Call(number, "OnLeave", EventArgs.Empty);
                    Assert.Equal(3, number.Value);
                    Assert.Equal("3", input.Text);
                }
            }
        }

        [Fact]
        public void TrackBarClampsAndReportsOldAndNewValues()
        {
            TwTrackBar bar = new TwTrackBar { Width = 110 };
            List<string> seen = new List<string>();
            bar.OnValueChanged += (s, e) => seen.Add(e.OldValue + ">" + e.NewValue);
            using (TestUi.Host(bar))
            {
                // 150 is clamped to 100 and -5 to 0, and each change reports its old and new
                // value.
                bar.Value = 150;
                bar.Value = -5;
                Assert.Equal(new[] { "0>100", "100>0" }, seen);
                Assert.Equal(0, bar.Value);

                // One wheel notch (delta 120) moves the value up by 10.
                TestUi.Call(bar, "OnMouseWheel", TestUi.Mouse(MouseButtons.None, delta: 120));
                Assert.Equal(10, bar.Value);

                // With Width 110, pressing at x 50 gives 50 and dragging to x 80 gives 80.
                TestUi.Call(bar, "OnMouseDown", TestUi.Mouse(MouseButtons.Left, 50, 16));
                Assert.Equal(50, bar.Value);
                TestUi.Call(bar, "OnMouseMove", TestUi.Mouse(MouseButtons.Left, 80, 16));
                Assert.Equal(80, bar.Value);
                TestUi.Call(bar, "OnMouseUp", TestUi.Mouse(MouseButtons.Left, 80, 16));

                // At value 80, x 20 lies in the filled part of the bar, which is painted in the
                // highlight colour.
                Assert.True(TestUi.Near(Style.GetControlHighlightColor(), TestUi.Paint(bar).GetPixel(20, 16), 10));
            }
        }

        [Fact]
        public void SelectablePictureBoxDrawsResizesAndMovesTheSelectionInImagePixels()
        {
            TwSelectablePictureBox box = new TwSelectablePictureBox { Size = new Size(200, 150), BackgroundImage = UtilTests.Filled(400, 300, Color.Blue), BackgroundImageLayout = ImageLayout.Stretch };
            using (TestUi.Host(box))
            {
                // The 400×300 image is stretched over 200×150, a factor of 2. A drag from 10,10 to
                // 60,50 on screen gives 20,20,100,80 in image pixels.
                Drag(box, new Point(10, 10), new Point(60, 50));
                Assert.Equal(new RectangleF(20, 20, 100, 80), box.GetSelectionRectangleF());

                // Dragging the bottom-right corner from 60,50 by 20,20 on screen adds 40 image
                // pixels each way, giving 140×120.
                Drag(box, new Point(60, 50), new Point(80, 70));
                Assert.Equal(new RectangleF(20, 20, 140, 120), box.GetSelectionRectangleF());

                // Dragging inside the selection moves it by 10,5 on screen, which is 20,10 in the
                // image, so it goes from 20,20 to 40,30.
                Drag(box, new Point(40, 40), new Point(50, 45));
                Assert.Equal(new RectangleF(40, 30, 140, 120), box.GetSelectionRectangleF());

                // A handle dragged past the opposite edge stops at the minimum size of 20.
                Drag(box, new Point(90, 45), new Point(0, 45));
                // The right edge at screen x 90 (image 180) dragged to 0 stops at 20 screen pixels
                // wide, which is 40 in the image.
                Assert.Equal(new RectangleF(40, 30, 40, 120), box.GetSelectionRectangleF());
                // The top edge at screen y 15 (image 30) dragged to 140 stops 40 image pixels
                // above the bottom at 150, giving top 110.
                Drag(box, new Point(30, 15), new Point(30, 140));
                Assert.Equal(new RectangleF(40, 110, 40, 40), box.GetSelectionRectangleF());

                Color inside = TestUi.Paint(box).GetPixel(50, 50);
                // The image must show through blue inside the selection.
                Assert.True(inside.B > 200 && inside.R < 120);
            }
        }

        private static void Drag(TwSelectablePictureBox box, Point from, Point to)
        {
            // The pointer first moves without a button, as a real pointer would, and then comes
            // press, drag and release.
            TestUi.Call(box, "OnMouseMove", TestUi.Mouse(MouseButtons.None, from.X, from.Y));
            TestUi.Call(box, "OnMouseDown", TestUi.Mouse(MouseButtons.Left, from.X, from.Y));
            TestUi.Call(box, "OnMouseMove", TestUi.Mouse(MouseButtons.Left, to.X, to.Y));
            TestUi.Call(box, "OnMouseUp", TestUi.Mouse(MouseButtons.Left, to.X, to.Y));
        }

        [Fact]
        public void SelectablePictureBoxRaisesRightClickOnlyInsideTheSelection()
        {
            TwSelectablePictureBox box = new TwSelectablePictureBox { Size = new Size(200, 150) };
            int rightClicks = 0;
            box.OnSelectionRightClick += (s, e) => rightClicks++;
            using (TestUi.Host(box))
            {
                Drag(box, new Point(10, 10), new Point(60, 50));
                // Without a background image, the selection is reported in the box's own pixels.
                Assert.Equal(new RectangleF(10, 10, 50, 40), box.GetSelectionRectangleF());
                // A right release at 100,100 lies outside the selection and is not counted. One at
                // 30,30 lies inside and is counted once.
                TestUi.Call(box, "OnMouseUp", TestUi.Mouse(MouseButtons.Right, 100, 100));
                Assert.Equal(0, rightClicks);
                TestUi.Call(box, "OnMouseUp", TestUi.Mouse(MouseButtons.Right, 30, 30));
                Assert.Equal(1, rightClicks);
            }
        }

        [Fact]
        public void RoundButtonShowsWhatLiesBehindAndRepaintsWithItsParent()
        {
            // The button spans x 84 to 116 across the border at x 100, so its pixel at x 5 lies
            // over red and its pixel at x 26 over blue.
            TwRoundButton round = new TwRoundButton { Bounds = new Rectangle(84, 120, 32, 32) };
            Panel red = new Panel { Bounds = new Rectangle(50, 100, 50, 80), BackColor = Color.Red };
            Panel blue = new Panel { Bounds = new Rectangle(100, 100, 50, 80), BackColor = Color.Blue };
            using (Form form = TestUi.Host(round, red, blue))
            {
                int invalidated = 0;
                round.Invalidated += (s, e) => invalidated++;
                Bitmap face = TestUi.Paint(round);
                Assert.Equal(Color.Red.ToArgb(), face.GetPixel(5, 16).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), face.GetPixel(26, 16).ToArgb());
                // Refreshing the form must invalidate the round button as well.
                form.Refresh();
                Application.DoEvents();
                Assert.True(invalidated > 0);
            }
        }
    }
}
