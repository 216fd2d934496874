/*
 * Shows a horizontal strip of thumbnail tiles, one per list entry. Each entry holds an optional
 * original bitmap, a preview, a file path and a page number. Each tile is a PictureBox named with
 * IMAGE_CONTROL_IDENTIFIER plus its list index, and selection is kept as a list of those names.
 * Clicks, buttons and menu items recover an entry by parsing its index back out of a tile's name.
 * Every change to the list disposes all tiles and rebuilds them from slot 0 through DisplayImages,
 * so names always match current indexes. Hosts are told about clicks, edits, count changes and
 * selection changes through four events.
 */
using FreeImageAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BelreTo.Data;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    public class TwImageListView : TwPanel
    {
        #region class variables
        /// <summary>
        /// Used twice: doubled as the vertical margin when the tile height is derived, and once per
        /// slot as the horizontal gap between tiles.
        /// </summary>
        private const int LEFT_MARGIN = 10;
        /// <summary>
        /// Together with an index, this forms the tile name, which is the only link between a tile
        /// and its list entry; code that parses names expects this exact prefix.
        /// </summary>
        private const string IMAGE_CONTROL_IDENTIFIER = "imageControl_";
        private ITwStyle m_Style;
        /// <summary>
        /// Holds tile names, not entries, so after any reorder or removal each name must be
        /// rewritten to the index its entry now has.
        /// </summary>
        private List<String> m_SelectedImages;
        private List<TwImage> m_Images;
        private int m_ImagesProcessed;

        #endregion

        #region event delegates
        
        /// <summary>
        /// Each event has its own EventHandlerList and key; raising one reads the combined delegate
        /// by key and gets null when nothing is subscribed.
        /// </summary>
        private static readonly object listEventKey = new object();

	    protected EventHandlerList listEventDelegates = new EventHandlerList();

        private static readonly object itemEditEventKey = new object();

        protected EventHandlerList itemEditEventDelegates = new EventHandlerList();

        private static readonly object itemCountChangeEventKey = new object();

        protected EventHandlerList itemCountChangeEventDelegates = new EventHandlerList();

        private static readonly object itemSelectedChangeEventKey = new object();

        protected EventHandlerList itemSelectedChangeEventDelegates = new EventHandlerList();

        #endregion
        #region event delegate forwarders
        /// <summary>
        /// item Edit button clicked
        /// </summary>
        public event EventHandler<TwImageEventArgs> OnItemEditClick
        {
            add { itemEditEventDelegates.AddHandler(itemEditEventKey, value); }
            remove { itemEditEventDelegates.RemoveHandler(itemEditEventKey, value); }
        }

        

        /// <summary>
        /// item click
        /// </summary>
        public event EventHandler<TwImageEventArgs> OnItemClick
        {
            // Raised on a tile double-click, by the tile's edit button and by the second
            // context-menu item; in all three cases the handler's sender is the index as a string,
            // not this control.
            add { listEventDelegates.AddHandler(listEventKey, value); }
            remove { listEventDelegates.RemoveHandler(listEventKey, value); }
        }

   
        /// <summary>
        /// item count changed
        /// </summary>
        public event EventHandler OnItemCountChanged
        {
            add { itemCountChangeEventDelegates.AddHandler(itemCountChangeEventKey, value); }
            remove { itemCountChangeEventDelegates.RemoveHandler(itemCountChangeEventKey, value); }
        }

        /// <summary>
        /// item selection changed
        /// </summary>
        public event EventHandler OnItemSelectedChanged
        {
            add { itemSelectedChangeEventDelegates.AddHandler(itemSelectedChangeEventKey, value); }
            remove { itemSelectedChangeEventDelegates.RemoveHandler(itemSelectedChangeEventKey, value); }
        }
        #endregion

        #region public methods



        [Category("Style"), Description("")]
        public ITwStyle Styler
        {
            get { return this.m_Style; }
            set { this.m_Style = value; }
        }

        [Category("Data"), Description("")]
        public List<TwImage> Items
        {
            // Returns the list field itself, so changes made through it do not touch the tiles
            // until something here calls DisplayImages.
            get
            {
                return this.m_Images;
            }
            private set
            {

            }
        }

        

        [Category("Data"), Description("")]
        public List<TwImage> SelectedItems
        {
            get
            {
                return this.GetSelectedTwImages();
            }
            private set
            {

            }
        }


        /// <summary>
        /// Builds a new list on each call, in list order rather than click order, by pairing each
        /// entry's running index with the tile name it would have.
        /// </summary>
        private List<TwImage> GetSelectedTwImages()
        {
            List<TwImage> images = new List<TwImage>();
            int index = 0;
            foreach (var item in this.m_Images)
            {
                if(m_SelectedImages.Contains(IMAGE_CONTROL_IDENTIFIER + index))
                {
                    images.Add(item);
                }
                index++;
            }
            return images;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TwImageCollection
            // 
			this.Size = new Size(42, 31);
			this.AutoScroll = true;
            this.Name = "TwImageCollection";
            this.ResumeLayout(false);
        }


        /// <summary>
        /// load image from file
        /// </summary>
        /// <param name="fileFullPath">full file path</param>
        public void AddImage(String fileFullPath)
        {
            // TIFF files may hold several pages, and each page becomes its own entry; every other
            // type is read as one bitmap.
            if(TwUtil.GetImageFileType(fileFullPath) == FREE_IMAGE_FORMAT.FIF_TIFF)
            {
                LoadMultipageTiff(fileFullPath);
            }
            else
            {
                LoadBitmapImage(fileFullPath);
            }
            

        }

        private void LoadBitmapImage(String fileFullPath)
        {
            try
            {
                // Only the 120x90 preview is kept, with the file path and page 0; the original is
                // stored as null and the full bitmap is disposed at once.
                Bitmap image = (Bitmap)Bitmap.FromFile(fileFullPath);

                this.m_Images.Add(new TwImage(null, TwUtil.ResizeImageWithAspect(image, 120, 90), fileFullPath, 0));
                image.Dispose();
                this.DisplayImage(m_Images[m_Images.Count - 1].PreviewImage, m_Images.Count - 1);
            } catch (Exception e)
            {
                // Load failures are only written to the console, so no entry or tile is added for
                // them.
                Console.WriteLine("Image not found: " + e.Message);
            }
            // Counted even when loading failed.
            m_ImagesProcessed++;
            GC.Collect();
        }

        private void LoadMultipageTiff(String fileFullPath)
        {
            // Each page is read on its own and gets its page index, so one bad page is logged and
            // skipped while the rest are still added.
            int pageCount = TwUtil.GetMultiPageCount(fileFullPath);

            for (int i = 0; i < pageCount; i++)
            {
                try
                {
                    System.Drawing.Bitmap image = TwUtil.GetFromMultiPage(fileFullPath, i);

                    this.m_Images.Add(new TwImage(null, TwUtil.ResizeImageWithAspect(image, 120, 90), fileFullPath, i));
                    image.Dispose();
                    this.DisplayImage(m_Images[m_Images.Count - 1].PreviewImage, m_Images.Count - 1);
                    GC.Collect();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Image not found: " + e.Message);
                }
            }

            // Adds the full page count, including any pages that failed to load.
            m_ImagesProcessed += pageCount;
        }

        public void AddImage(System.Drawing.Image image)
        {
            // Unlike file loads, the original image is kept with an empty path and page number 1;
            // the image must be a Bitmap or the cast throws.
            this.m_Images.Add(new TwImage(image, TwUtil.ResizeImageWithAspect((System.Drawing.Bitmap)image, 120, 90), "" , 1));
            m_ImagesProcessed++;
            this.DisplayImage(m_Images[m_Images.Count - 1].PreviewImage, m_Images.Count - 1);
        }

        /// <summary>
        /// replace image with selected id
        /// </summary>
        /// <param name="imageId"></param>
        /// <param name="image"></param>
        public void SetImage(int imageId, System.Drawing.Image image)
        {

            // The entry at imageId is replaced and all tiles are rebuilt. imageId must be a valid
            // list index. The old preview is disposed; the old original may be the image handed in.
            m_Images[imageId].PreviewImage?.Dispose();
            m_Images[imageId] = new TwImage(image, TwUtil.ResizeImageWithAspect((System.Drawing.Bitmap)image, 120, 90), "" , 1);
            this.DisplayImages();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBorder(e);
            base.OnPaint(e);
        }

        private void DrawBorder(PaintEventArgs e)
        {
            // Runs before base painting on the strip's own surface, so the 3-pixel highlight frame
            // sits one pixel outside each selected tile. Names with no matching tile are skipped.
            foreach (string selectedName in m_SelectedImages)
            {
                Control control = this.Controls[selectedName];
                Graphics graph = e.Graphics;
                SolidBrush brush = new SolidBrush(m_Style.GetControlHighlightColor());
                Pen pen = new Pen(brush, 3);
                if (control != null)
                    graph.DrawRectangle(pen, control.Location.X - 1, control.Location.Y - 1, control.Width + 1, control.Height + 1);
                brush.Dispose();
                pen.Dispose();
            }
        }

		/// <summary>
		/// Tiles are sized only when built, so a resize leaves them as they are until the next
		/// rebuild.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}

		/// <summary>
		/// all images with spacing
		/// </summary>
        private void DisplayImages()
        {
            // All existing tiles are removed before the list is laid out again from slot 0. They are
            // disposed, since Mono still paints a tile after its removal, when its preview may
            // already be disposed.
            while (Controls.Count > 0)
                Controls[0].Dispose();
            // Checked after the tiles are cleared, so a null list still leaves an empty strip.
            if (m_Images == null)
            {
                return;
            }

            // Positions are counted from 0 in list order, so each tile's name equals its entry's
            // current index.
            int pos = 0;
            foreach (TwImage image in m_Images)
            {
                DisplayImage(image.PreviewImage, pos++);
            }
        }

        private void DisplayImage(Image preview, int pos)
        {
            Size size;
            // controlHeight is subtracted from the height and also from the top margin, placing
            // tiles at y = LEFT_MARGIN - controlHeight = 4.
            int controlHeight = 6;
            int spacing = 2;
            int imageHeight;
            int x;

            PictureBox panel;
            PictureBox editButton;
            PictureBox trashButton;
            PictureBox arrowLeftButton;
            PictureBox arrowRightButton;

            panel = new PictureBox();
            editButton = new PictureBox();
            trashButton = new PictureBox();
            arrowLeftButton = new PictureBox();
            arrowRightButton = new PictureBox();
                       

            //Height
            imageHeight = Height - LEFT_MARGIN * 2 - controlHeight;

            //Width
            x = imageHeight * 4 / 3;

            // Width follows a 4:3 ratio and is rounded down to a multiple of four, so the four
            // buttons exactly span the tile. For example, a height of 100 gives imageHeight 74,
            // then 98, then button width 24 and tile width 96.
            size = new Size(x / 4, TwUtil.GetDPIScaledValue(20));
            x = size.Width * 4;

            //  panel
            panel.Name = IMAGE_CONTROL_IDENTIFIER + pos;
            // Slot pos starts at pos * x + pos * LEFT_MARGIN + 2; Math.Max only matters at pos 0.
            // For example, pos 2 with width 96 starts at 192 + 22 = 214.
            panel.Size = new Size(x, imageHeight);


            //Location
            panel.Location = new Point(pos * x + Math.Max(pos * LEFT_MARGIN + spacing, spacing), LEFT_MARGIN - controlHeight);
            panel.BackColor = Color.Red;
            // A single click only changes the selection, while a double click also raises
            // OnItemClick.
            panel.DoubleClick += PictureBoxDoubleClick;
            panel.Click += PictureBoxClick;

            //Name
            editButton.Name = "editButton_" + pos;
            trashButton.Name = "trashButton_" + pos;
            arrowRightButton.Name = "arrowRightButton" + pos;
            arrowLeftButton.Name = "arrowLeftButton" + pos;

            //Size
            editButton.Size = size;
            trashButton.Size = size;
            arrowRightButton.Size = size;
            arrowLeftButton.Size = size;
            panel.Size = new Size(x, imageHeight);

            //Image
            editButton.BackgroundImage = Resources.importMenuEdit;
            editButton.BackgroundImageLayout = ImageLayout.Stretch;
            trashButton.BackgroundImage = Resources.importMenuTrash;
            trashButton.BackgroundImageLayout = ImageLayout.Stretch;
            arrowRightButton.BackgroundImage = Resources.importMenuArrowRight;
            arrowRightButton.BackgroundImageLayout = ImageLayout.Stretch;
            arrowLeftButton.BackgroundImage = Resources.importMenuArrowLeft;
            arrowLeftButton.BackgroundImageLayout = ImageLayout.Stretch;
            panel.BackgroundImage = preview;
            panel.BackgroundImageLayout = ImageLayout.Stretch;
           

            //Action
            editButton.Click += MenuClick;
            editButton.MouseEnter += MenuMouseEnter;
            editButton.MouseLeave += MenuMouseLeave;
            trashButton.Click += MenuClick;
            trashButton.MouseEnter += MenuMouseEnter;
            trashButton.MouseLeave += MenuMouseLeave;
            arrowRightButton.Click += MenuClick;
            arrowLeftButton.Click += MenuClick;
            arrowLeftButton.MouseEnter += MenuMouseEnter;
            arrowLeftButton.MouseLeave += MenuMouseLeave;
            arrowRightButton.MouseEnter += MenuMouseEnter;
            arrowRightButton.MouseLeave += MenuMouseLeave;

            //Location
            arrowLeftButton.Location = new Point(0, panel.Height - arrowLeftButton.Height);
            // Together with the left arrow above it, the buttons sit side by side along the tile's
            // bottom edge at x = 0, w, 2w and 3w.
            arrowRightButton.Location = new Point(arrowRightButton.Width, panel.Height - arrowRightButton.Height);
            editButton.Location = new Point(arrowRightButton.Width * 2, panel.Height - editButton.Height);
            trashButton.Location = new Point(trashButton.Width * 3, panel.Height - trashButton.Height);
            panel.Controls.Add(arrowLeftButton);
            panel.Controls.Add(arrowRightButton);
            panel.Controls.Add(editButton);
            panel.Controls.Add(trashButton);
            Controls.Add(panel);

            // Raised once per tile added, so a rebuild of n entries raises it n times.
            OnItemCountChangedFunction();
        }

        private void OnItemCountChangedFunction()
        {
            EventHandler handlers;
            handlers = (EventHandler)itemCountChangeEventDelegates[itemCountChangeEventKey];
            if (handlers != null)
            {
                handlers(this, new EventArgs());
            }
        }


        void MenuMouseLeave(object sender, System.EventArgs e)
        {
            // The button type is told by its name prefix. The arrow names carry no underscore
            // before the index, and the prefixes here match that.
            Control senderC = (Control)sender;
            if (senderC.Name.StartsWith("trashButton_"))
            {
                senderC.BackgroundImage = Resources.importMenuTrash;
                return;
            }
            if (senderC.Name.StartsWith("arrowRightButton"))
            {
                senderC.BackgroundImage = Resources.importMenuArrowRight;
                return;
            }
            if (senderC.Name.StartsWith("editButton_"))
            {
                senderC.BackgroundImage = Resources.importMenuEdit;
                return;
            }
            if (senderC.Name.StartsWith("arrowLeftButton"))
            {
                senderC.BackgroundImage = Resources.importMenuArrowLeft;
                return;
            }
        }
        void MenuMouseEnter(object sender, System.EventArgs e)
        {
            Control senderC = (Control)sender;
            if (senderC.Name.StartsWith("trashButton_"))
            {
                senderC.BackgroundImage = Resources.importMenuTrashHover;
                return;
            }
            if (senderC.Name.StartsWith("arrowRightButton"))
            {
                senderC.BackgroundImage = Resources.importMenuArrowRightHover;
                return;
            }
            if (senderC.Name.StartsWith("editButton_"))
            {
                senderC.BackgroundImage = Resources.importMenuEditHover;
                return;
            }
            if (senderC.Name.StartsWith("arrowLeftButton"))
            {
                senderC.BackgroundImage = Resources.importMenuArrowLeftHover;
                return;
            }
        }
        void MenuClick(object sender, System.EventArgs e)
        {
            Control senderC = (Control)sender;
            // The edit button selects its tile and raises OnItemClick, not OnItemEditClick, which
            // only the context menu's edit item raises.
            if (senderC.Name.StartsWith("editButton_"))
            {
                MenuSelect(senderC.Parent, e);
                OnItemClickFunction(senderC.Parent, e);
                return;
            }
            if (senderC.Name.StartsWith("arrowRightButton"))
            {
                ControlShiftRight(senderC.Parent);
                return;
            }
            if (senderC.Name.StartsWith("arrowLeftButton"))
            {
                ControlShiftLeft(senderC.Parent);
                return;
            }
            if (senderC.Name.StartsWith("trashButton_"))
            {
                RemoveImage(senderC.Parent);
                return;
            }
        }

        void PictureBoxClick(object sender, System.EventArgs e)
        {
            MenuSelect(sender, e);
            // Mouse clicks on a PictureBox arrive as MouseEventArgs, which the cast relies on. A
            // right click first selects the tile, then opens the menu on it.
            if (((MouseEventArgs)e).Button == MouseButtons.Right)
            {
                ShowContextMenu(sender, e);
            }
        }

        private void ShowContextMenu(object sender, System.EventArgs e)
        {
            // Opening the menu on the tile makes that tile the menu's SourceControl, which every
            // menu handler parses for its index.
            this.ContextMenu.Show((Control)sender, new System.Drawing.Point(0, 0));
        }

        /// <summary>
        /// WM_CONTEXTMENU (0x7B) is dropped, so the tiles' menu opens only where ShowContextMenu
        /// opens it and not by itself on the strip.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x7B)
                return;
            base.WndProc(ref m);
        }

        void PictureBoxDoubleClick(object sender, EventArgs e) {
            MenuSelect(sender, e);
            OnItemClickFunction(sender, e);
        }

        private void OnItemClickFunction(object sender, EventArgs e) {
            EventHandler<TwImageEventArgs> handlers;
            // The index comes from the tile name, so sender must be a tile PictureBox, not one of
            // its buttons.
            int index = Int32.Parse(((PictureBox)sender).Name.Replace(IMAGE_CONTROL_IDENTIFIER, ""));
            handlers = (EventHandler<TwImageEventArgs>)listEventDelegates[listEventKey];
            if (handlers != null) {
                TwImageEventArgs arg = new TwImageEventArgs(index, this.m_Images[index].OriginalImage, this.m_Images[index].FileFullPath);
                handlers(index.ToString(), arg);
            }
        }
        #endregion
        #region top menu
        private void CreateContextMenu()
        {
            this.ContextMenu = new ContextMenu();
            // Items are added in the order delete, the removeSelectedItems text, slide left, slide
            // right and edit, and each is wired below to its own handler.
            MenuItem delete = this.ContextMenu.MenuItems.Add(Resources.team_selectorDeleteRow);
            MenuItem copy = this.ContextMenu.MenuItems.Add(Resources.removeSelectedItems);
            MenuItem slideLeft = this.ContextMenu.MenuItems.Add(Resources.moveSelectedItemLeft);
            MenuItem slideRight = this.ContextMenu.MenuItems.Add(Resources.moveSelectedItemRight);
            MenuItem edit = this.ContextMenu.MenuItems.Add(Resources.editSelectedItem);
            slideLeft.Click += MenuSlideLeft;
            // The second item is handled by MenuCopy, which raises OnItemClick for the tile
            // without changing the selection.
            copy.Click += MenuCopy;
            slideRight.Click += MenuSlideRight;
            delete.Click += MenuDelete;
            edit.Click += MenuEdit;
        }
        private void MenuEdit(object sender, System.EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if(menuItem is MenuItem)
            {
                // The `is` test fails when the `as` cast gave null, so a sender that is not a
                // MenuItem does nothing.
                Control control = menuItem.GetContextMenu().SourceControl;
                // The host edits the chosen tile's image; the list itself stays as it is.
                int index = Int32.Parse(control.Name.Replace(IMAGE_CONTROL_IDENTIFIER, ""));
                EventHandler<TwImageEventArgs> handlers = (EventHandler<TwImageEventArgs>)itemEditEventDelegates[itemEditEventKey];
                if (handlers != null)
                    handlers(index.ToString(), new TwImageEventArgs(index, this.m_Images[index].OriginalImage, this.m_Images[index].FileFullPath));
            }
        }

        
        public void DiscardAll()
        {
            ClearAll();
        }

        private void ClearAll()
        {
            // Clearing names first means no highlight is drawn for tiles that are about to go
            // away.
            m_SelectedImages.Clear();
            RemoveSelected();
            // With the list now empty, the rebuild only disposes the old tiles and adds none, so
            // the count event below is the only one raised.
            DisplayImages();
            this.Invalidate();
            OnItemCountChangedFunction();
            OnItemSelectedChangedFunction();
        }


        private void RemoveSelected()
        {
            if (m_Images == null)
            {
                return;
            }
            // Every entry is disposed, not only selected ones, and each in its own try, so one
            // failing Dispose does not stop the rest. The list is null only while the constructor
            // runs.
            foreach (var image in this.m_Images)
            {
                try
                {
                    if (image.OriginalImage != null)
                    {
                        image.OriginalImage.Dispose();
                    }
                    if(image.PreviewImage != null)
                    {
                        image.PreviewImage.Dispose();
                    }
                } catch(Exception e)
                {
                    Console.WriteLine("Dispose image error:" + e);
                }
                
            }
            m_Images.Clear();
        }


        private void MenuCopy(object sender, System.EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            int index;
            if (menuItem is MenuItem)
            {
                // The index comes from the name of the tile the menu was opened on.
                index = Int32.Parse(menuItem.GetContextMenu().SourceControl.Name.Replace(IMAGE_CONTROL_IDENTIFIER, ""));
                EventHandler<TwImageEventArgs> handlers;
                handlers = (EventHandler<TwImageEventArgs>)listEventDelegates[listEventKey];

                if (handlers != null)
                {
                    TwImageEventArgs arg = new TwImageEventArgs(index ,this.m_Images[index].OriginalImage, this.m_Images[index].FileFullPath);
                    handlers(index.ToString(), arg);
                }

            }

        }

        private void RemoveImage(Control control)
        {
            int current;

            current = Int32.Parse(control.Name.Replace(IMAGE_CONTROL_IDENTIFIER, ""));
            // The entry is removed before the rebuild, so every later tile shifts down one index
            // and gets a new name. The dropped entry's bitmaps are disposed, as RemoveSelected does.
            m_Images[current].OriginalImage?.Dispose();
            m_Images[current].PreviewImage?.Dispose();
            m_Images.RemoveAt(current);

            if (m_SelectedImages.Contains(control.Name))
            {
                m_SelectedImages.Remove(control.Name);
            }
            // The selection of each later tile follows it down one index.
            for (int i = 0; i < m_SelectedImages.Count; i++)
            {
                // Example: selection {1, 3, 4} with tile 3 removed becomes {1, 4} and then {1, 3},
                // because 4 now names the entry that moved into slot 3.
                int selected = Int32.Parse(m_SelectedImages[i].Replace(IMAGE_CONTROL_IDENTIFIER, ""));
                if (selected > current)
                    m_SelectedImages[i] = IMAGE_CONTROL_IDENTIFIER + (selected - 1);
            }
            // The removed tile is disposed right away; the rebuild would dispose it anyway along
            // with all the others.
            control.Dispose();
            DisplayImages();
            this.Invalidate();
            OnItemCountChangedFunction();
            OnItemSelectedChangedFunction();
        }

        private void MenuDelete(object sender, System.EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            Control control;

            if (menuItem is MenuItem)
            {

                control = menuItem.GetContextMenu().SourceControl;
                RemoveImage(control);

            }
        }

        private void MenuSlideLeft(object sender, System.EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            Control control;
            if (menuItem is MenuItem)
            {
                control = menuItem.GetContextMenu().SourceControl;

                ControlShiftLeft(control);
            }

        }

        private void MenuSlideRight(object sender, System.EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            Control control;
            if (menuItem is MenuItem)
            {
                control = menuItem.GetContextMenu().SourceControl;
                ControlShiftRight(control);
            }
        }

        /// <summary>
        /// move image back
        /// </summary>
        /// <param name="control"></param>
        private void ControlShiftLeft(Control control)
        {

            int current;
            TwImage parked;

            current = Int32.Parse(control.Name.Replace(IMAGE_CONTROL_IDENTIFIER, ""));

            // The first tile cannot move left, so nothing changes and no event is raised.
            if (current > 0)
            {

                parked = m_Images[current];

                m_Images[current] = m_Images[current - 1];

                m_Images[current - 1] = parked;

                // After the swap the moved entry itself is no longer selected. For example,
                // selection {1, 2} with tile 2 shifted left becomes {2}, which now names the entry
                // that was at 1.
                if (m_SelectedImages.Contains(control.Name))
                {
                    m_SelectedImages.Remove(control.Name);
                }
                // A selected neighbour keeps its selection at the index it moves to.
                if (m_SelectedImages.Remove(IMAGE_CONTROL_IDENTIFIER + (current - 1)))
                {
                    m_SelectedImages.Add(control.Name);
                }
                control.Dispose();

                DisplayImages();

                this.Invalidate();
                OnItemSelectedChangedFunction();
            }
        }
        /// <summary>
        /// move image forward if possible
        /// </summary>
        /// <param name="control"></param>
        private void ControlShiftRight(Control control)
        {

            int current;
            TwImage parked;

            current = Int32.Parse(control.Name.Replace(IMAGE_CONTROL_IDENTIFIER, ""));
            // The last tile cannot move right, so nothing changes and no event is raised.
            if (current < m_Images.Count - 1)
            {
                parked = m_Images[current];

                m_Images[current] = m_Images[current + 1];

                m_Images[current + 1] = parked;

                if (m_SelectedImages.Contains(control.Name))
                {
                    m_SelectedImages.Remove(control.Name);
                }
                // A selected neighbour keeps its selection at the index it moves to.
                if (m_SelectedImages.Remove(IMAGE_CONTROL_IDENTIFIER + (current + 1)))
                {
                    m_SelectedImages.Add(control.Name);
                }
                control.Dispose();

                DisplayImages();
                this.Invalidate();
                OnItemSelectedChangedFunction();
            }

        }
        #endregion

        #region click handling, and selecting

        private void MenuSelect(object sender, System.EventArgs e)
        {
            Control control = (Control)sender;

            // Only Ctrl with no other modifier toggles one tile in or out of the selection; any
            // other click, including Ctrl+Shift, makes the clicked tile the only one selected.
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                if (m_SelectedImages.Contains(control.Name))
                {
                    m_SelectedImages.Remove(control.Name);
                }
                else
                {
                    m_SelectedImages.Add(control.Name);
                }
            }
            else
            {
                m_SelectedImages.Clear();
                m_SelectedImages.Add(control.Name);
            }
            this.Invalidate();
            OnItemSelectedChangedFunction();
        }

        protected override void OnClick(System.EventArgs e)
        {
            // Clicks on tiles go to the tiles, so this runs only for the strip's empty area and
            // clears the whole selection.
            base.OnClick(e);
            m_SelectedImages.Clear();
            this.Invalidate();
            OnItemSelectedChangedFunction();
        }

        private void OnItemSelectedChangedFunction()
        {
            EventHandler handlers;
            // The handler gets this control as its sender and an empty EventArgs.
            handlers = (EventHandler)itemSelectedChangeEventDelegates[itemSelectedChangeEventKey];
            if (handlers != null)
            {
                handlers(this, new EventArgs());
            }
        }
        #endregion

        public TwImageListView()
        {
            InitializeComponent();
            CreateContextMenu();
            // m_Images is still null here, so this returns at once; the lists are created only
            // after the style is set.
            RemoveSelected();
            // The style comes from a static field on Program and is read by DrawBorder for the
            // highlight colour, so it must be set before the first paint with a selection.
            this.Styler = Program.styler; /// Global default style
            m_SelectedImages = new List<string>();
            m_ImagesProcessed = 0;
            m_Images = new List<TwImage>();
        }
	}
}
