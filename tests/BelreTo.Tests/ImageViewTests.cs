/*
 * Covers the two image collection controls: the horizontal tile strip TwImageListView and the box
 * grid TwImagePageView. Each test hosts a control through TestUi.Host, adds images from temporary
 * files, a two-page TIFF or in-memory bitmaps, then drives it through tile buttons, context menu
 * items, footer buttons and clicks, calling protected handlers and private loaders by name. The
 * effects are read back from Items, SelectedItems, status text, raised events and named child
 * controls found by their name prefixes. PagePrinter stands in for the PDF renderer so PDF paths
 * never have to exist on disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Data;
using BelreTo.Interface;
using BelreTo.Styles;
using Xunit;

namespace BelreTo.Tests
{
    public class ImageViewTests
    {
        /// <summary>
        /// The default style's highlight color, which selected tiles and boxes are expected to
        /// paint.
        /// </summary>
        private static readonly Color Highlight = new TwDefaultStyle().GetControlHighlightColor();

        private static string TempFile(string name, Action<string> write)
        {
            // The GUID in "N" form, 32 hex digits, makes every path unique, so tests running in
            // parallel never share a file; the callback then writes the content.
            string path = Path.Combine(Path.GetTempPath(), "belreto-" + Guid.NewGuid().ToString("N") + "-" + name);
            write(path);
            return path;
        }

        private static string TempPng(Color color)
        {
            // A 60 by 40 PNG filled with one color.
            return TempFile("image.png", p => UtilTests.Filled(60, 40, color).Save(p, ImageFormat.Png));
        }

        /// <summary>
        /// Fake renderer: every path reports two pages, and every page renders as a 100 by 140
        /// green bitmap, whatever page and dpi are asked for.
        /// </summary>
        internal class PagePrinter : IPdfPrint
        {
            public int GetNumberOfPages(string path) => 2;

            public Bitmap GetBitmapFromPdfPage(string path, int pageNum, int dpiX, int dpiY) => UtilTests.Filled(100, 140, Color.Green);
        }

        #region TwImageListView

        /// <summary>
        /// Tiles are named "imageControl_" plus their position, so the lookup follows the current
        /// order after moves and deletes.
        /// </summary>
        private static Control Tile(TwImageListView view, int index) => view.Controls["imageControl_" + index];

        private static void ClickTileButton(TwImageListView view, int index, string name)
        {
            // Button names are the given prefix plus the tile index, which is why the arrow
            // prefixes have no underscore but "editButton_" and "trashButton_" do.
            TestUi.Call(Tile(view, index).Controls[name + index], "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void ListViewAddsTilesFromFilesAndMemoryAndDiscardsThem()
        {
            TwImageListView view = new TwImageListView { Size = new Size(900, 150) };
            int countEvents = 0;
            view.OnItemCountChanged += (s, e) => countEvents++;
            using (TestUi.Host(view))
            {
                // The PNG gives one item, the two-page TIFF gives two, and the text file gives
                // none, so four items remain with the memory bitmap last.
                view.AddImage(TempPng(Color.Red));
                view.AddImage(UtilTests.TwoPageTiff);
                view.AddImage(TempFile("note.txt", p => File.WriteAllText(p, "not an image")));
                Bitmap memory = UtilTests.Filled(40, 30, Color.Blue);
                view.AddImage(memory);

                Assert.Equal(new[] { 0, 0, 1, 1 }, view.Items.Select(i => i.Index));
                // A bitmap added from memory is kept as the same instance, not a copy.
                Assert.Same(memory, view.Items[3].OriginalImage);
                Assert.Equal(4, view.Controls.Count);
                Assert.All(view.Controls.Cast<Control>(), tile => Assert.Equal(4, tile.Controls.Count));
                // Across the four AddImage calls, with the TIFF adding two items and the text file
                // none, the count event fires four times.
                Assert.Equal(4, countEvents);

                Bitmap replacement = UtilTests.Filled(10, 10, Color.Green);
                view.SetImage(0, replacement);
                Assert.Same(replacement, view.Items[0].OriginalImage);

                view.DiscardAll();
                Assert.Empty(view.Items);
                Assert.Empty(view.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void ListViewTileButtonsMoveEditAndDelete()
        {
            TwImageListView view = new TwImageListView { Size = new Size(900, 150) };
            Bitmap a = UtilTests.Filled(40, 30, Color.Red), b = UtilTests.Filled(40, 30, Color.Green), c = UtilTests.Filled(40, 30, Color.Blue);
            List<TwImageEventArgs> clicked = new List<TwImageEventArgs>();
            view.OnItemClick += (s, e) => clicked.Add(e);
            using (TestUi.Host(view))
            {
                view.AddImage(a);
                view.AddImage(b);
                view.AddImage(c);

                // Moving the first tile left or the last tile right is a no-op, so the order stays
                // a, b, c.
                ClickTileButton(view, 0, "arrowLeftButton");
                ClickTileButton(view, 2, "arrowRightButton");
                Assert.Equal(new Image[] { a, b, c }, view.Items.Select(i => i.OriginalImage));
                // Right on tile 0 swaps it with tile 1: a, b, c becomes b, a, c; then left on tile
                // 2 gives b, c, a.
                ClickTileButton(view, 0, "arrowRightButton");
                Assert.Equal(new Image[] { b, a, c }, view.Items.Select(i => i.OriginalImage));
                ClickTileButton(view, 2, "arrowLeftButton");
                Assert.Equal(new Image[] { b, c, a }, view.Items.Select(i => i.OriginalImage));

                // The edit button on tile 1 (image c) raises OnItemClick, with an empty path for a
                // memory image, and also selects that tile.
                ClickTileButton(view, 1, "editButton_");
                Assert.Equal(1, clicked.Single().ImageId);
                Assert.Same(c, clicked.Single().Image);
                Assert.Equal("", clicked.Single().FileFullPath);
                Assert.Equal(new Image[] { c }, view.SelectedItems.Select(i => i.OriginalImage));

                // Deleting tile 0 removes b, leaving c, a; moving a left then right gives a, c and
                // back to c, a, while the selection stays on c throughout.
                ClickTileButton(view, 0, "trashButton_");
                Assert.Equal(new Image[] { c, a }, view.Items.Select(i => i.OriginalImage));
                // The selection stays on its image as tiles are removed or moved past it.
                Assert.Equal(new Image[] { c }, view.SelectedItems.Select(i => i.OriginalImage));
                ClickTileButton(view, 1, "arrowLeftButton");
                Assert.Equal(new Image[] { c }, view.SelectedItems.Select(i => i.OriginalImage));
                ClickTileButton(view, 0, "arrowRightButton");
                Assert.Equal(new Image[] { c, a }, view.Items.Select(i => i.OriginalImage));
                Assert.Equal(new Image[] { c }, view.SelectedItems.Select(i => i.OriginalImage));
            }
        }

        [Fact]
        public void ListViewSelectsWithClickCtrlClickAndEmptyStrip()
        {
            TwImageListView view = new TwImageListView { Size = new Size(900, 150) };
            int selectionEvents = 0;
            view.OnItemSelectedChanged += (s, e) => selectionEvents++;
            using (TestUi.Host(view))
            {
                for (int i = 0; i < 3; i++)
                    view.AddImage(UtilTests.Filled(40, 30, Color.Red));
                // A plain click replaces the selection, so clicking tile 2 then tile 0 leaves only
                // tile 0 selected.
                TestUi.Call(Tile(view, 2), "OnClick", TestUi.Mouse(MouseButtons.Left));
                TestUi.Call(Tile(view, 0), "OnClick", TestUi.Mouse(MouseButtons.Left));
                Assert.Equal(new[] { view.Items[0] }, view.SelectedItems);

                TestUi.HoldCtrl(true);
                try
                {
                    // With Ctrl held a click toggles: tile 2 is added, then tile 0 is removed
                    // again. The try/finally releases Ctrl even if an assert fails.
                    TestUi.Call(Tile(view, 2), "OnClick", TestUi.Mouse(MouseButtons.Left));
                    Assert.Equal(new[] { view.Items[0], view.Items[2] }, view.SelectedItems);
                    TestUi.Call(Tile(view, 0), "OnClick", TestUi.Mouse(MouseButtons.Left));
                    Assert.Equal(new[] { view.Items[2] }, view.SelectedItems);
                }
                finally
                {
                    TestUi.HoldCtrl(false);
                }

                Control tile = Tile(view, 2);
                // The pixel one to the left of the selected tile, on the strip itself, must show
                // the highlight, so the selection frame is drawn around the tile by the strip.
                Assert.True(TestUi.Near(Highlight, TestUi.Paint(view).GetPixel(tile.Left - 1, tile.Top + 10), 10));

                // A click on the strip outside any tile clears the selection.
                TestUi.Call(view, "OnClick", TestUi.Mouse(MouseButtons.Left));
                Assert.Empty(view.SelectedItems);
                // Each of the five clicks changes the selection once: tile 2, tile 0, Ctrl tile 2,
                // Ctrl tile 0, and the empty strip.
                Assert.Equal(5, selectionEvents);
            }
        }

        [Fact]
        public void ListViewContextMenuItemsDoWhatTheySay()
        {
            TwImageListView view = new TwImageListView { Size = new Size(900, 150) };
            Bitmap a = UtilTests.Filled(40, 30, Color.Red), b = UtilTests.Filled(40, 30, Color.Green), c = UtilTests.Filled(40, 30, Color.Blue);
            List<int> clicked = new List<int>();
            List<TwImageEventArgs> edited = new List<TwImageEventArgs>();
            view.OnItemClick += (s, e) => clicked.Add(e.ImageId);
            view.OnItemEditClick += (s, e) => edited.Add(e);
            using (TestUi.Host(view))
            {
                view.AddImage(a);
                view.AddImage(b);
                view.AddImage(c);
                Menu.MenuItemCollection items = view.ContextMenu.MenuItems;
                Action<int, int> choose = (tile, item) =>
                {
                    // Menu items act on the tile that opened the menu, so the source control is
                    // set before each click.
                    TestUi.SetSourceControl(view.ContextMenu, Tile(view, tile));
                    items[item].PerformClick();
                };

                // Item 2 moves the tile left: tile 1 (b) in a, b, c gives b, a, c. Item 3 then
                // moves tile 1 (a) right, giving b, c, a.
                choose(1, 2);
                Assert.Equal(new Image[] { b, a, c }, view.Items.Select(i => i.OriginalImage));
                choose(1, 3);
                Assert.Equal(new Image[] { b, c, a }, view.Items.Select(i => i.OriginalImage));
                // Item 1 raises OnItemClick for tile 2; item 0 then deletes tile 0 (b), leaving c,
                // a.
                choose(2, 1);
                Assert.Equal(new[] { 2 }, clicked);
                choose(0, 0);
                Assert.Equal(new Image[] { c, a }, view.Items.Select(i => i.OriginalImage));
                // Item 4 raises OnItemEditClick for tile 1 (image a) and leaves the order
                // unchanged.
                choose(1, 4);
                Assert.Equal(1, edited.Single().ImageId);
                Assert.Same(a, edited.Single().Image);
                Assert.Equal(new Image[] { c, a }, view.Items.Select(i => i.OriginalImage));
            }
        }

        [Fact]
        public void ListViewMenuOpensOnlyWhereATileOpensIt()
        {
            TwImageListView view = new TwImageListView { Size = new Size(900, 150) };
            using (TestUi.Host(view))
            {
                view.AddImage(UtilTests.Filled(40, 30, Color.Red));
                // The handler throws if the menu ever pops up, so the test passes only if neither
                // message opens it.
                view.ContextMenu.Popup += (s, e) => throw new InvalidOperationException("The menu opened on " + view.ContextMenu.SourceControl.Name);
                // A right click sends WM_CONTEXTMENU to the strip, or to a tile, which passes it up.
                foreach (Control target in new[] { view, Tile(view, 0) })
                    TestUi.Send(target, Message.Create(target.Handle, 0x7B, target.Handle, IntPtr.Zero));
            }
        }

        #endregion

        #region TwImagePageView

        private static TwImagePageView NewPage(IPdfPrint printer)
        {
            // ImageButtonVisible puts the add-image button in the panel; the printer, or null,
            // becomes the PDF renderer.
            return new TwImagePageView { Size = new Size(800, 700), ImageButtonVisible = true, IPdfPrint = printer };
        }

        private static TwPanel Panel(TwImagePageView page) => TestUi.Field<TwPanel>(page, "_panelView");

        private static List<PictureBox> Boxes(TwImagePageView page)
        {
            // Only children named with the "imageBox_" prefix count, which leaves out the
            // add-image button; the list follows the panel's child order.
            return Panel(page).Controls.Cast<Control>().Where(c => c.Name.StartsWith("imageBox_")).Cast<PictureBox>().ToList();
        }

        private static void Load(TwImagePageView page, params string[] files)
        {
            // Files ending in ".pdf" go to LoadPdfFiles and the rest to LoadSelectedFiles, in that
            // order, so PDF pages come before images in the boxes.
            TestUi.Call(page, "LoadPdfFiles", new object[] { files.Where(f => f.EndsWith(".pdf")).ToArray() });
            TestUi.Call(page, "LoadSelectedFiles", new object[] { files.Where(f => !f.EndsWith(".pdf")).ToArray() });
        }

        [Fact]
        public void PageViewLoadsChosenPdfPagesAndImagesWithThumbnails()
        {
            TwImagePageView page = NewPage(new PagePrinter());
            using (TestUi.Host(page))
            {
                Assert.NotNull(Panel(page).Controls["btnAddImage"]);
                // A file that cannot be read keeps its placeholder; the files after it still load.
                Load(page, "/tmp/book.pdf", TempFile("broken.png", p => File.WriteAllText(p, "not an image")), TempPng(Color.Red));

                // Two PDF pages, the broken file and the PNG make four boxes: the unreadable file
                // still takes a box.
                Assert.Equal(4, Boxes(page).Count);
                Image placeholder = TestUi.Field<Image>(page, "_addImgImage");
                // Thumbnails arrive after loading, so the check polls until three boxes show
                // something other than the placeholder.
                Assert.True(TestUi.WaitFor(() => Boxes(page).Count(b => b.BackgroundImage != placeholder) == 3));
                // Box 2 is the broken file, still holding the placeholder, and ImageCount counts
                // it too.
                Assert.Same(placeholder, Boxes(page)[2].BackgroundImage);
                Assert.Equal(4, page.ImageCount);
            }
        }

        [Fact]
        public void PageViewShowsPdfErrorWithoutARenderer()
        {
            // With no renderer, loading a PDF must report an error instead of adding boxes.
            TwImagePageView page = NewPage(null);
            using (TestUi.Host(page))
            {
                List<string> shown = new List<string>();
                // The error box is modal and blocks Load, so a WinForms timer, which ticks on the
                // UI thread while the modal loop runs, closes it every 200 ms after collecting its
                // text.
                Timer closer = new Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        // The box's message is read from its private string fields by reflection;
                        // null fields are filtered in the assert below.
                        shown.AddRange(open.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(open)));
                        open.Close();
                    }
                };
                closer.Start();
                try
                {
                    Load(page, "/tmp/book.pdf");
                }
                finally
                {
                    closer.Stop();
                }
                Assert.Contains(shown, text => text != null && text.StartsWith("PDF error"));
                Assert.Empty(Boxes(page));
            }
        }

        [Fact]
        public void PageViewSelectsBoxesAndReportsStatus()
        {
            TwImagePageView page = NewPage(null);
            using (TestUi.Host(page))
            {
                for (int i = 0; i < 3; i++)
                    page.AddImage(UtilTests.Filled(40, 30, Color.Red));
                List<PictureBox> boxes = Boxes(page);

                TestUi.Call(boxes[1], "OnClick", TestUi.Mouse(MouseButtons.Left));
                // The status reads the selected count over the total: one of three after a plain
                // click.
                Assert.Equal("Added [1 / 3", page.StatusText);
                TestUi.HoldCtrl(true);
                try
                {
                    // Ctrl-clicking box 2 adds it (2 / 3); Ctrl-clicking box 1 again removes it (1
                    // / 3).
                    TestUi.Call(boxes[2], "OnClick", TestUi.Mouse(MouseButtons.Left));
                    Assert.Equal("Added [2 / 3", page.StatusText);
                    TestUi.Call(boxes[1], "OnClick", TestUi.Mouse(MouseButtons.Left));
                    Assert.Equal("Added [1 / 3", page.StatusText);
                }
                finally
                {
                    TestUi.HoldCtrl(false);
                }

                using (Bitmap face = new Bitmap(boxes[2].Width, boxes[2].Height))
                using (Graphics g = Graphics.FromImage(face))
                {
                    // Box 2 is still selected, so painting it into an offscreen bitmap must show
                    // the highlight at x = 1, along its left edge.
                    TestUi.Call(boxes[2], "OnPaint", new PaintEventArgs(g, boxes[2].ClientRectangle));
                    Assert.True(TestUi.Near(Highlight, face.GetPixel(1, 50), 10));
                }

                // A click on the panel outside any box clears the selection.
                TestUi.Call(Panel(page), "OnClick", TestUi.Mouse(MouseButtons.Left));
                Assert.Equal("Added [0 / 3", page.StatusText);
            }
        }

        [Fact]
        public void PageViewFooterButtonsSelectClearAndDelete()
        {
            TwImagePageView page = NewPage(null);
            List<int> counts = new List<int>();
            page.OnImageCountChanged += (s, e) => counts.Add(e.Count);
            using (TestUi.Host(page))
            {
                for (int i = 0; i < 4; i++)
                    page.AddImage(UtilTests.Filled(40, 30, Color.Red));
                // Confirm selects all four boxes and Cancel clears them, as the status shows.
                TestUi.Field<TwButton>(page, "_btnConfirm").PerformClick();
                Assert.Equal("Added [4 / 4", page.StatusText);
                TestUi.Field<TwButton>(page, "_btnCancel").PerformClick();
                Assert.Equal("Added [0 / 4", page.StatusText);

                TestUi.Call(Boxes(page)[0], "OnClick", TestUi.Mouse(MouseButtons.Left));
                TestUi.Field<TwButton>(page, "_btnDelete").PerformClick();
                Assert.Equal(3, Boxes(page).Count);
                TestUi.Field<TwButton>(page, "_btnDeleteAll").PerformClick();
                Assert.Empty(Boxes(page));
                // The count event fires once per added image (1 to 4), once after deleting the
                // selected box (3) and once after deleting all (0).
                Assert.Equal(new[] { 1, 2, 3, 4, 3, 0 }, counts);
            }
        }

        [Fact]
        public void PageViewHandsOnTheSelectedImages()
        {
            TwImagePageView page = NewPage(new PagePrinter());
            // The resolution set here is carried into every PDF entry handed on.
            page.PDFResolution = 150;
            List<IImageInfo> handed = null;
            page.OnAddSelected += (s, e) => handed = e.Data;
            using (TestUi.Host(page))
            {
                string png = TempPng(Color.Red);
                Load(page, "/tmp/book.pdf", png);
                Bitmap memory = UtilTests.Filled(40, 30, Color.Blue);
                page.AddImage(memory);

                // Confirm selects every box, so the footer button hands on all four entries.
                TestUi.Field<TwButton>(page, "_btnConfirm").PerformClick();
                TestUi.Field<TwButton>(page, "customFooterButton").PerformClick();

                // The two PDF pages are numbered from one, keep the PDF's path and resolution, and
                // render through the fake printer at its 100 by 140 size.
                Assert.Equal(new[] { 1, 2 }, handed.OfType<PdfImageInfo>().Select(p => p.PageNum));
                Assert.All(handed.OfType<PdfImageInfo>(), p => Assert.Equal("/tmp/book.pdf", p.FilePath));
                Assert.All(handed.OfType<PdfImageInfo>(), p => Assert.Equal(150, p.PDFResolution));
                Assert.Equal(new Size(100, 140), handed.OfType<PdfImageInfo>().First().GetImage().Size);
                Assert.Equal(png, handed.OfType<FileImageInfo>().Single().FilePath);
                // The PNG is handed on by path and the memory bitmap as the same instance.
                Assert.Same(memory, handed.OfType<BitmapImageInfo>().Single().GetImage());

                handed = null;
                // Double-clicking a box hands on that box's image alone, here the memory bitmap.
                TestUi.Call(Boxes(page).Last(), "OnDoubleClick", EventArgs.Empty);
                Assert.Same(memory, handed.Cast<BitmapImageInfo>().Single().Bmp);
            }
        }

        [Fact]
        public void PageViewSplitsPdfPageNamesAndLeavesOutWholePdfs()
        {
            TwImagePageView page = NewPage(new PagePrinter());
            List<IImageInfo> infos = new List<IImageInfo>();
            string sep = BelreTo.Consts.Consts.ImgInPdfNameSeperator;
            // The name holds the separator twice; the entry keeps everything before the last
            // separator as the path, so the first separator stays in it, and turns the trailing 4
            // into page number 5.
            TestUi.Call(page, "AddFileImageInfo", infos, "/tmp/a" + sep + "b.pdf" + sep + "4");
            // A whole PDF file adds no entry, and the uppercase ".PDF" extension is left out as
            // well, so only two entries remain.
            TestUi.Call(page, "AddFileImageInfo", infos, "/tmp/Whole.PDF");
            TestUi.Call(page, "AddFileImageInfo", infos, "/tmp/photo.png");

            PdfImageInfo pdf = (PdfImageInfo)infos[0];
            Assert.Equal("/tmp/a" + sep + "b.pdf", pdf.FilePath);
            Assert.Equal(5, pdf.PageNum);
            Assert.Equal("/tmp/photo.png", ((FileImageInfo)infos.Single(i => i is FileImageInfo)).FilePath);
            Assert.Equal(2, infos.Count);
        }

        [Fact]
        public void PageViewTurnsInMemoryImagesFromItsMenu()
        {
            TwImagePageView page = NewPage(null);
            using (TestUi.Host(page))
            {
                Bitmap memory = UtilTests.Filled(40, 30, Color.Blue);
                // The red pixel at (0, 0) marks a corner, so each turn can be traced by where that
                // pixel lands.
                memory.SetPixel(0, 0, Color.Red);
                page.AddImage(memory);
                PictureBox box = Boxes(page).Single();
                ContextMenu menu = box.ContextMenu;
                // Clicks menu item number item on the box and reports whether the box got a new
                // thumbnail object.
                Func<int, bool> choose = item =>
                {
                    Image thumbnail = box.BackgroundImage;
                    TestUi.SetSourceControl(menu, box);
                    menu.MenuItems[item].PerformClick();
                    return box.BackgroundImage != thumbnail;
                };

                // Item 1 turns 90 degrees clockwise: the 40 by 30 bitmap becomes 30 by 40, and the
                // corner at (0, 0) moves to (29, 0).
                Assert.True(choose(1));
                Assert.Equal(new Size(30, 40), memory.Size);
                Assert.Equal(Color.Red.ToArgb(), memory.GetPixel(29, 0).ToArgb());
                // Item 0 turns back counterclockwise, returning the red pixel to (0, 0); item 3
                // turns by 180 degrees, moving it to (39, 29).
                Assert.True(choose(0));
                Assert.Equal(Color.Red.ToArgb(), memory.GetPixel(0, 0).ToArgb());
                Assert.True(choose(3));
                Assert.Equal(Color.Red.ToArgb(), memory.GetPixel(39, 29).ToArgb());
                // libgdiplus leaves a bitmap with alpha unflipped, so only the rebuilt thumbnail
                // shows the mirror here.
                Assert.True(choose(2));
                // The turns work on the bitmap in place, so the page still holds the same
                // instance.
                Assert.Same(memory, page.GetAllImages().Single().OriginalImage);

                // Item 4 deletes the box and its image.
                choose(4);
                Assert.Empty(Boxes(page));
                Assert.Empty(page.GetAllImages());
            }
        }

        [Fact]
        public void PageViewNamesANewBoxApartAfterADelete()
        {
            TwImagePageView page = NewPage(null);
            List<IImageInfo> handed = null;
            page.OnAddSelected += (s, e) => handed = e.Data;
            using (TestUi.Host(page))
            {
                Bitmap[] images = Enumerable.Range(0, 4).Select(i => UtilTests.Filled(40, 30, Color.Red)).ToArray();
                page.AddImage(images[0]);
                page.AddImage(images[1]);
                page.AddImage(images[2]);
                TestUi.Call(Boxes(page)[0], "OnClick", TestUi.Mouse(MouseButtons.Left));
                TestUi.Field<TwButton>(page, "_btnDelete").PerformClick();
                // One box is deleted before the fourth image is added.
                page.AddImage(images[3]);

                List<PictureBox> boxes = Boxes(page);
                // Three distinct names show the new box shares no name with a surviving box, and
                // double-clicking it must hand on images[3] rather than another box's image.
                Assert.Equal(3, boxes.Select(b => b.Name).Distinct().Count());
                TestUi.Call(boxes.Last(), "OnDoubleClick", EventArgs.Empty);
                Assert.Same(images[3], handed.Cast<BitmapImageInfo>().Single().Bmp);
            }
        }

        [Fact]
        public void PageFooterHidesBelowItsMinimumWidth()
        {
            TwImagePageView page = NewPage(null);
            using (TestUi.Host(page))
            {
                Control footer = TestUi.Field<TwButton>(page, "customFooterButton").Parent;
                // The footer is hidden at 700 pixels wide and shown again at 760, so its minimum
                // width lies between those two.
                page.Width = 700;
                Assert.False(footer.Visible);
                page.Width = 760;
                Assert.True(footer.Visible);
            }
        }

        #endregion
    }
}
