using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Drawing.Imaging;
using FreeImageAPI;
using System.Threading;
using BelreTo.Forms;
using System.Text.RegularExpressions;
using BelreTo.Interface;
using BelreTo.Data;
using BelreTo.Utils;
using BelreTo.Properties;

namespace BelreTo.Controls
{
    /// <summary>
    /// List View for Image
    /// </summary>
    [Designer(typeof(ParentControlDesigner))]
    public class TwImagePageView : TwPageView
    {
        private readonly Image _addImgImage = Resources.AddImage;
        private readonly Point _addImgLocationStart = new Point(15, 15);
        private readonly Size _addImgSize = new Size(30, 30);
        private readonly Size _imgSize = new Size(220, 340);
        private readonly int _topHeaderHeight = 70;
        private const string _filter = "Load image files";

        private readonly string _usedFilterStr;
        public IPdfPrint IPdfPrint;

        private TwButton _btnConfirm = new TwButton();
        private TwButton _btnCancel = new TwButton();
        private TwButton _btnDelete = new TwButton();
        private TwButton _btnDeleteAll = new TwButton();
        private TwDevider _upperDevider = new TwDevider();
        private TwDevider _lowerDevider = new TwDevider();
        private List<TwButton> _footerButtonList = new List<TwButton>();

        private Font _pictureBoxTextFont = new Font("NanumGothic", 20);
        private TwPanel _panelView = new TwPanel();

        private PictureBox _btnAddImage = null;

        private int _numImages = 0;
        private bool _btnAddImageVisible = false;

        // selected image box control names
        private List<string> _fileNameSelectedList = new List<string>();

        // key : image box control name, value : filename list
        private Dictionary<string, string> _imageFileNameDic = new Dictionary<string, string>();

        // key : image box control name, value : image
        private Dictionary<string, Bitmap> _imageBitmapDic = new Dictionary<string, Bitmap>();

        private int _pdfResolution = 300;

        public int PDFResolution
        {
            get { return _pdfResolution; } set { _pdfResolution = value; }
        }
        public string SelectedTextKeyword = "Added";

        public bool EnableImageTransformMenu = true;
        private ContextMenu _contextMenu = null;
        private static readonly object _addSelectedEvent = new object();
        protected EventHandlerList addSelectedDelegates = new EventHandlerList();

        public event EventHandler<ImagesEventArgs> OnAddSelected
        {
            add => addSelectedDelegates.AddHandler(_addSelectedEvent, value);
            remove => addSelectedDelegates.RemoveHandler(_addSelectedEvent, value);
        }

        private static readonly object _imageCountEvent = new object();
        protected EventHandlerList imageCountDelegates = new EventHandlerList();

        public event EventHandler<ImageCountEventArgs> OnImageCountChanged
        {
            add => imageCountDelegates.AddHandler(_imageCountEvent, value);
            remove => imageCountDelegates.RemoveHandler(_imageCountEvent, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TwImagePageView()
        {
            InitializeComponents();
            InitializeFooterButtons();
            // The loaders take the usual image files, TIFF and PDF.
            _usedFilterStr = _filter + "|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff;*.pdf";
        }

        /// <summary>
        /// Remove the Add Image Button
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideAddImageButton()
        {
            if(_btnAddImage != null)
            {
                _btnAddImage.Dispose();
                _btnAddImage = null;
            }
        }

        /// <summary>
        /// Set or get Add Image Button's Visible
        /// </summary>
        [Description("")]
        [Browsable(true)]
        [Category("Style")]
        public bool ImageButtonVisible
        {
            get { return _btnAddImageVisible; }
            set
            {
                _btnAddImageVisible = value;
                // Hiding disposes the button for good. Setting this back to true does not create
                // it again.
                if(value == false)
                {
                    HideAddImageButton();
                }
            }
        }

        /// <summary>
        /// Getting the number of images
        /// </summary>
        public int ImageCount
        {
            get { return _numImages; }
            private set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // When docked to fill, the control is pinned at the origin whenever its location or
            // docking changes.
            if(this.Dock == DockStyle.Fill)
            {
                this.Location = new Point(0, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            if(this.Dock == DockStyle.Fill)
            {
                this.Location = new Point(0, 0);
            }
        }               

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateMenu()
        {
            if (this.EnableImageTransformMenu)
            {
                if (_contextMenu == null)
                {
                    _contextMenu = new ContextMenu();

                    MenuItem menuItemRotateLeft = _contextMenu.MenuItems.Add("Rotate left 90");
                    MenuItem menuItemRotateRight = _contextMenu.MenuItems.Add("Rotate right 90");
                    MenuItem menuItemMirror = _contextMenu.MenuItems.Add("Mirror");
                    MenuItem menuItemRotate180 = _contextMenu.MenuItems.Add("Rotate 180");
                    MenuItem menuItemDelete = _contextMenu.MenuItems.Add("Delete");

                    menuItemRotateLeft.Click += (sender, eventArgs) =>
                    {
                        RotateLeftMenuFunction(sender);
                    };

                    menuItemRotateRight.Click += (sender, eventArgs) =>
                    {
                        RotateRightMenuFunction(sender);
                    };

                    menuItemMirror.Click += (sender, eventArgs) =>
                    {
                        MirrorMenuFunction(sender);
                    };

                    menuItemRotate180.Click += (sender, eventArgs) =>
                    {
                        RotateMenuFunction(sender);
                    };

                    menuItemDelete.Click += (sender, eventArgs) =>
                    {
                        DeleteMenuFunction(sender);
                    };
                }
            }
        } 

        /// <summary>
        /// Delete Menu function
        /// </summary>
        /// <param name="sender">clicked menu item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteMenuFunction(object sender)
        {
            PictureBox control = (PictureBox)((MenuItem)sender).GetContextMenu().SourceControl;
            int previousCount = _panelView.Controls.Count;

            // The loop runs backwards so that disposing a box, which removes it, does not shift the
            // indexes still to be visited.
            for (int i = _panelView.Controls.Count - 1; i >= 0; i--)
            {
                if (_panelView.Controls[i].Name.Equals(control.Name))
                {
                    if (_imageFileNameDic.ContainsKey(_panelView.Controls[i].Name))
                    {
                        _imageFileNameDic.Remove(_panelView.Controls[i].Name);
                    }

                    if (_imageBitmapDic.ContainsKey(_panelView.Controls[i].Name))
                    {
                        _imageBitmapDic.Remove(_panelView.Controls[i].Name);
                    }

                    if (_fileNameSelectedList.Contains(_panelView.Controls[i].Name))
                    {
                        _fileNameSelectedList.Remove(_panelView.Controls[i].Name);
                    }

                    _panelView.Controls[i].Dispose();
                }
            }

            UpdateImageLocation();
            SetStatusBarText();
            RefreshImageBorder();
            this.Invalidate();

            // The count-changed event is raised only when a box was actually removed.
            if (previousCount != _panelView.Controls.Count)
            {
                RaiseImageCountChanged();
            }
        }

        /// <summary>
        /// Mirror image menu function
        /// </summary>
        /// <param name="sender">clicked menu item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MirrorMenuFunction(object sender)
        {
            PictureBox control = (PictureBox)((MenuItem)sender).GetContextMenu().SourceControl;
            Image newImage;
            if (_imageBitmapDic.ContainsKey(control.Name))
            {
                // This flips the stored full-size bitmap in place. The thumbnail is then rebuilt
                // from it, so handing the image to the host later includes the flip.
                _imageBitmapDic[control.Name].RotateFlip(RotateFlipType.RotateNoneFlipX);
                newImage = TwUtil.ResizeImageWithAspect(_imageBitmapDic[control.Name], _imgSize.Width, _imgSize.Height);
                control.BackgroundImage = newImage;
            }
        }

        /// <summary>
        /// Rotate Right menu function
        /// </summary>
        /// <param name="sender">clicked menu item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RotateRightMenuFunction(object sender)
        {
            PictureBox control = (PictureBox)((MenuItem)sender).GetContextMenu().SourceControl;
            Image newImage;
            if (_imageBitmapDic.ContainsKey(control.Name))
            {
                // This rotates the stored bitmap, after which the thumbnail is rebuilt from the
                // rotated copy. Boxes built from files have no stored bitmap, so the check above
                // skips them.
                TwUtil.RotateBitmap(_imageBitmapDic[control.Name], 90);
                newImage = TwUtil.ResizeImageWithAspect(_imageBitmapDic[control.Name], _imgSize.Width, _imgSize.Height);
                control.BackgroundImage = newImage;
            }
        }

        /// <summary>
        /// Rotate Left menu function
        /// </summary>
        /// <param name="sender">clicked menu item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RotateLeftMenuFunction(object sender)
        {
            PictureBox control = (PictureBox)((MenuItem)sender).GetContextMenu().SourceControl;
            Image newImage;
            if (_imageBitmapDic.ContainsKey(control.Name))
            {
                TwUtil.RotateBitmap(_imageBitmapDic[control.Name], -90);
                newImage = TwUtil.ResizeImageWithAspect(_imageBitmapDic[control.Name], _imgSize.Width, _imgSize.Height);
                control.BackgroundImage = newImage;
            }
        }

        /// <summary>
        /// Rotate menu function
        /// </summary>
        /// <param name="sender">clicked menu item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RotateMenuFunction(object sender)
        {
            PictureBox control = (PictureBox)((MenuItem)sender).GetContextMenu().SourceControl;
            Image newImage;
            if (_imageBitmapDic.ContainsKey(control.Name))
            {
                _imageBitmapDic[control.Name].RotateFlip(RotateFlipType.Rotate180FlipNone);
                newImage = TwUtil.ResizeImageWithAspect(_imageBitmapDic[control.Name], _imgSize.Width, _imgSize.Height);
                control.BackgroundImage = newImage;
            }
        }

        /// <summary>
        /// OnHandleCreated
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            InitializeAddImageButton();
            CreateMenu();
        }

        /// <summary>
        /// Get all images
        /// </summary>
        /// <returns>images added as bitmaps</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<TwImage> GetAllImages()
        {
            List<TwImage> returnList = new List<TwImage>();
            foreach(Bitmap bmp in _imageBitmapDic.Values)
            {
                returnList.Add(new TwImage(bmp, null, "", TwDeviceType.TALBEVAN_DEV_NONE));
            }
            return returnList;
        }

        /// <summary>
        /// Initialize footer buttons and dividers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeFooterButtons()
        {
            customFooterButton.Text = Consts.Consts.AddImageText;
            customFooterButton.Click += new EventHandler(_btnAdd_Click);

            _btnConfirm.Name = Consts.Consts.ImageConfirmButtonText;
            _btnConfirm.Size = _addImgSize;
            _btnConfirm.Text = Consts.Consts.ImageConfirmButtonText;
            _btnConfirm.ConfirmButtonStyle = false;
            _btnConfirm.Click += new EventHandler(_btnConfirm_Click);

            _btnCancel.Name = Consts.Consts.ImageCancelButtonText;
            _btnCancel.Size = _addImgSize;
            _btnCancel.Text = Consts.Consts.ImageCancelButtonText;
            _btnCancel.ConfirmButtonStyle = false;
            _btnCancel.Click += new EventHandler(_btnCancel_Click);

            _upperDevider.Orientation = TALBEVANOrientation.Vertical;
            _upperDevider.BackColor = Color.Silver;
            _upperDevider.Thickness = 1;
            _upperDevider.Length = 32;

            _btnDelete.Name = Consts.Consts.ImageRotateLeftText;
            _btnDelete.Size = _addImgSize;
            _btnDelete.Text = Consts.Consts.ImageRotateLeftText;
            _btnDelete.TextAlign = ContentAlignment.MiddleCenter;
            _btnDelete.ConfirmButtonStyle = false;
            _btnDelete.Click += new EventHandler(_btnDelete_Click);

            _btnDeleteAll.Name = Consts.Consts.ImageRotateRightText;
            _btnDeleteAll.Size = _addImgSize;
            _btnDeleteAll.Text = Consts.Consts.ImageRotateRightText;
            _btnDeleteAll.ConfirmButtonStyle = false;
            _btnDeleteAll.Click += new EventHandler(_btnDeleteAll_Click);

            _lowerDevider.Orientation = TALBEVANOrientation.Vertical;
            _lowerDevider.BackColor = Color.Silver;
            _lowerDevider.Thickness = 1;
            _lowerDevider.Length = 32;

            GetFooterPanel().Controls.Add(_btnConfirm);
            GetFooterPanel().Controls.Add(_btnCancel);
            GetFooterPanel().Controls.Add(_btnDelete);
            GetFooterPanel().Controls.Add(_btnDeleteAll);
            GetFooterPanel().Controls.Add(_upperDevider);
            GetFooterPanel().Controls.Add(_lowerDevider);

            _footerButtonList.Add(_btnConfirm);
            _footerButtonList.Add(_btnCancel);
            _footerButtonList.Add(_btnDelete);
            _footerButtonList.Add(_btnDeleteAll);
        }

        /// <summary>
        /// Handles the Click event of the custom footer button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnAdd_Click(object sender, EventArgs e)
        {
            List<IImageInfo> fileList = new List<IImageInfo>();

            foreach (string controlName in _imageFileNameDic.Keys)
            {
                if (_fileNameSelectedList.Contains(controlName))
                {
                    AddFileImageInfo(fileList, _imageFileNameDic[controlName]);
                }
            }

            // Bitmaps added through AddImage are passed on as in-memory images, after all the
            // file-based entries.
            foreach (string controlName in _imageBitmapDic.Keys)
            {
                if (_fileNameSelectedList.Contains(controlName))
                {
                    BitmapImageInfo info = new BitmapImageInfo();
                    info.Bmp = _imageBitmapDic[controlName];
                    fileList.Add(info);
                }
            }

            this.RaiseAddSelected(fileList);
        }

        /// <summary>
        /// Add image information for a file path or a page of a PDF file.
        /// </summary>
        /// <param name="infoList">list to fill</param>
        /// <param name="filePath">file path or PDF page name</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFileImageInfo(List<IImageInfo> infoList, string filePath)
        {
            // This matches names made by AddPdfPageBoxes, which is the path, the separator, then
            // digits. The greedy first group takes everything up to the last separator. The page
            // number is turned back into one-based form, so a name ending in 0 becomes page 1.
            string pattern = "^(.+)" + Regex.Escape(Consts.Consts.ImgInPdfNameSeperator) + "(\\d+)$";
            Match match = Regex.Match(filePath, pattern);
            if (match.Success)
            {
                PdfImageInfo pdfInfo = new PdfImageInfo(IPdfPrint);
                pdfInfo.FilePath = match.Groups[1].Value;
                pdfInfo.PageNum = int.Parse(match.Groups[2].Value) + 1;
                pdfInfo.PDFResolution = PDFResolution;
                infoList.Add(pdfInfo);
                return;
            }

            // A whole-PDF path that is not a page name is left out of the list, because its pages
            // are already listed one by one.
            if (!filePath.ToLower().EndsWith(Consts.Consts.PdfExtension))
            {
                FileImageInfo fileInfo = new FileImageInfo();
                fileInfo.FilePath = filePath;
                infoList.Add(fileInfo);
            }
        }

        /// <summary>
        /// Raise the add selected event
        /// </summary>
        /// <param name="infoList">selected images</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseAddSelected(List<IImageInfo> infoList)
        {
            ImagesEventArgs e = new ImagesEventArgs(infoList);
            EventHandler<ImagesEventArgs> handler = (EventHandler<ImagesEventArgs>)addSelectedDelegates[_addSelectedEvent];
            if (handler != null)
            {
                handler(null, e);
            }
        }

        /// <summary>
        /// Handles the Click event of the _btnConfirm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnConfirm_Click(object sender, EventArgs e)
        {
            this.SelectAllImages();
        }

        /// <summary>
        /// Handles the Click event of the _btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            this.CancelSelection();
        }

        /// <summary>
        /// Handles the Click event of the _btnDelete control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnDelete_Click(object sender, EventArgs e)
        {   
            this.DeleteSelectedImage();
        }

        /// <summary>
        /// Handles the Click event of the _btnDeleteAll control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnDeleteAll_Click(object sender, EventArgs e)
        {
            this.DeleteAllImages();
        }

        /// <summary>
        /// OnResize
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            AlignFooterButtons();
            ResizePanelView();
            UpdateImageLocation();
        }

        /// <summary>
        /// Delete the selected images.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteSelectedImage()
        {
            int previousCount = _panelView.Controls.Count;

            // This runs from the end so that removal keeps the earlier indexes valid. Only image
            // boxes that are selected are removed; the add-image button is kept.
            for (int i = _panelView.Controls.Count - 1; i >= 0; i--)
            {
                string controlName = _panelView.Controls[i].Name;
                if (controlName.StartsWith(Consts.Consts.ImageBoxPrefix) && _fileNameSelectedList.Contains(controlName))
                {
                    if (_imageFileNameDic.ContainsKey(controlName))
                    {
                        _imageFileNameDic.Remove(controlName);
                    }

                    if (_imageBitmapDic.ContainsKey(controlName))
                    {
                        _imageBitmapDic.Remove(controlName);
                    }

                    _fileNameSelectedList.Remove(controlName);
                    _panelView.Controls[i].Dispose();
                }
            }

            UpdateImageLocation();
            SetStatusBarText();
            RefreshImageBorder();
            this.Invalidate();

            if (previousCount != _panelView.Controls.Count)
            {
                RaiseImageCountChanged();
            }
        }

        /// <summary>
        /// Delete all images.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteAllImages()
        {
            bool removed = false;

            for (int i = _panelView.Controls.Count - 1; i >= 0; i--)
            {
                if (_panelView.Controls[i].Name.StartsWith(Consts.Consts.ImageBoxPrefix))
                {
                    _panelView.Controls[i].Dispose();
                    removed = true;
                }
            }

            // Both maps are cleared after the boxes are gone, so no name is left pointing to a
            // control that was removed.
            _imageBitmapDic.Clear();
            _imageFileNameDic.Clear();

            RefreshImageBorder();
            // This empties the selection, which otherwise would still name the removed boxes, and
            // updates the status text.
            CancelSelection();
            UpdateImageLocation();

            if (removed)
            {
                RaiseImageCountChanged();
            }
        }

        /// <summary>
        /// Clear the selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelSelection()
        {
            _fileNameSelectedList.Clear();
            RefreshImageBorder();
            SetStatusBarText();
            this.Invalidate();
        }

        /// <summary>
        /// Select all images.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectAllImages()
        {
            _fileNameSelectedList.Clear();

            foreach (Control control in _panelView.Controls)
            {
                if (control.Name.StartsWith(Consts.Consts.ImageBoxPrefix))
                {
                    _fileNameSelectedList.Add(control.Name);
                }
            }

            RefreshImageBorder();
            SetStatusBarText();
            this.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int GetFooterMinimumVisibleWidth()
        {
            return 750;
        }

        /// <summary>
        /// Align the footer buttons and dividers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignFooterButtons()
        {
            int offset = 0;

            for (int i = 0; i < _footerButtonList.Count; i++)
            {
                // The third button starts a second group, with an extra 40 gap and the upper
                // divider 20 past the second button. The fourth button is followed by the lower
                // divider.
                if (i == 2)
                {
                    offset += TwUtil.GetDPIScaledValue(40);
                    _footerButtonList[i].Location = new Point(_footerButtonList[i].Width * i + offset, TwUtil.GetDPIScaledValue(15));
                    _upperDevider.Location = new Point(
                        _footerButtonList[i - 1].Location.X + _footerButtonList[i - 1].Width + TwUtil.GetDPIScaledValue(20),
                        TwUtil.GetDPIScaledValue(15));
                }
                else if (i == 3)
                {
                    offset += TwUtil.GetDPIScaledValue(20);
                    _footerButtonList[i].Location = new Point(_footerButtonList[i].Width * i + offset, TwUtil.GetDPIScaledValue(15));
                    _lowerDevider.Location = new Point(
                        _footerButtonList[i].Location.X + _footerButtonList[i].Width + TwUtil.GetDPIScaledValue(20),
                        TwUtil.GetDPIScaledValue(15));
                }
                else
                {
                    offset += TwUtil.GetDPIScaledValue(20);
                    _footerButtonList[i].Location = new Point(_footerButtonList[i].Width * i + offset, TwUtil.GetDPIScaledValue(15));
                }
            }
        }

        /// <summary>
        /// Resize the panel view to the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResizePanelView()
        {
            int footerHeight = 0;
            if (GetFooterPanel().Visible)
            {
                // The footer height includes the top header constant. Both parts are scaled for
                // DPI below.
                footerHeight = 70 + _topHeaderHeight;
            }

            _panelView.Size = new Size(this.Width, this.Height - GetHeaderHeight() - TwUtil.GetDPIScaledValue(footerHeight));
            _panelView.Location = new Point(0, GetHeaderHeight());
        }

        /// <summary>
        /// Initialize the panel view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponents()
        {
            _panelView.AutoScroll = true;
            _panelView.Click += new EventHandler(_panelView_Click);
            this.Controls.Add(_panelView);
        }

        /// <summary>
        /// Handles the Click event of the _panelView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _panelView_Click(object sender, EventArgs e)
        {
            CancelSelection();
        }

        /// <summary>
        /// Initialize the add image button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeAddImageButton()
        {
            _btnAddImage = new PictureBox();
            _btnAddImage.Name = "btnAddImage";
            _btnAddImage.Text = "Add images";
            _btnAddImage.Size = _imgSize;
            _btnAddImage.Location = _addImgLocationStart;
            _btnAddImage.BorderStyle = BorderStyle.None;
            _btnAddImage.BackColor = Color.White;
            _btnAddImage.BackgroundImage = Resources.ImageZoomIn;
            _btnAddImage.BackgroundImageLayout = ImageLayout.Center;
            _btnAddImage.Paint += new PaintEventHandler(_btnAddImage_Paint);
            _btnAddImage.MouseEnter += new EventHandler(_btnAddImage_MouseEnter);
            _btnAddImage.MouseLeave += new EventHandler(_btnAddImage_MouseLeave);
            _btnAddImage.Click += new EventHandler(_btnAddImage_Click);
            _panelView.Controls.Add(_btnAddImage);

            // The button is always created, and then it is disposed at once if it is not meant to
            // be visible.
            if (!_btnAddImageVisible)
            {
                HideAddImageButton();
            }
        }

        /// <summary>
        /// Handles the Click event of the _btnAddImage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnAddImage_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = true;
            ofd.Filter = _usedFilterStr;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                ResizePanelView();
                // PDFs are handled first, so their page boxes come before the image boxes in the
                // panel order.
                LoadPdfFiles(FilterPdfFiles(ofd.FileNames));
                LoadSelectedFiles(FilterImageFiles(ofd.FileNames));
            }
        }

        /// <summary>
        /// Loads selected image files.
        /// </summary>
        /// <param name="fileNames">selected files</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSelectedFiles(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                AddImageBox(fileName);
            }

            UpdateImageLocation();

            // Thumbnails are decoded on a separate thread, so the dialog returns at once and the
            // placeholder icons show while loading goes on.
            Thread loadThread = new Thread(new ParameterizedThreadStart(this.LazyLoadSelectedFiles));
            loadThread.Start(fileNames);
        }

        /// <summary>
        /// Loads selected PDF files.
        /// </summary>
        /// <param name="fileNames">selected PDF files</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPdfFiles(string[] fileNames)
        {
            try
            {
                foreach (string fileName in fileNames)
                {
                    LoadPdfFile(fileName);
                }
            }
            catch (System.Exception e)
            {
                TwMessageBox.Show("PDF error: " + e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Adds image boxes for every page of a PDF file and loads the pages in the background.
        /// </summary>
        /// <param name="pdfPath">PDF file path</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPdfFile(string pdfPath)
        {
            AddPdfPageBoxes(pdfPath);
            Thread pdfThread = new Thread(new ParameterizedThreadStart(this.LazyLoadPdfPages));
            pdfThread.Start(pdfPath);
        }

        /// <summary>
        /// Adds an image box for every page of a PDF file.
        /// </summary>
        /// <param name="pdfPath">PDF file path</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPdfPageBoxes(string pdfPath)
        {
            // This runs on the UI thread to set up one placeholder box per page before any page is
            // rendered.
            int pageNum = IPdfPrint.GetNumberOfPages(pdfPath);

            for (int i = 0; i < pageNum; i++)
            {
                AddImageBox(pdfPath + Consts.Consts.ImgInPdfNameSeperator + i);
            }
        }

        /// <summary>
        /// Returns the files that are not PDF files.
        /// </summary>
        /// <param name="fileNames">selected files</param>
        /// <returns>image files</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] FilterImageFiles(string[] fileNames)
        {
            List<string> imageFileNames = new List<string>();
            foreach (string fileName in fileNames)
            {
                if (!fileName.Trim().ToLower().EndsWith(Consts.Consts.PdfExtension))
                {
                    imageFileNames.Add(fileName);
                }
            }
            return imageFileNames.ToArray();
        }

        /// <summary>
        /// Returns the PDF files.
        /// </summary>
        /// <param name="fileNames">selected files</param>
        /// <returns>PDF files</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] FilterPdfFiles(string[] fileNames)
        {
            List<string> pdfFileNames = new List<string>();
            foreach (string fileName in fileNames)
            {
                if (fileName.Trim().ToLower().EndsWith(Consts.Consts.PdfExtension))
                {
                    pdfFileNames.Add(fileName);
                }
            }
            return pdfFileNames.ToArray();
        }

        /// <summary>
        /// Lazy loading the pages of a PDF file
        /// </summary>
        /// <param name="pdfPath">PDF file path</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LazyLoadPdfPages(object pdfPath)
        {
            // The thread waits a second before rendering, which lets the UI thread finish adding
            // and laying out the placeholder boxes first.
            Thread.Sleep(1000);
            int pageNum = IPdfPrint.GetNumberOfPages((string)pdfPath);

            try
            {
                for (int i = 0; i < pageNum; i++)
                {
                    // The page name must match the one AddPdfPageBoxes built: the path, then the
                    // separator, then the zero-based page index.
                    string pageFileName = (string)pdfPath + Consts.Consts.ImgInPdfNameSeperator + i;

                    // A page is rendered only if its box is still registered. Pages deleted during
                    // the wait are skipped.
                    if (_imageFileNameDic.ContainsValue(pageFileName))
                    {
                        AddControlBoxOfPdf((string)pdfPath, i, pageFileName);
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(Consts.Consts.ImageFileNullExceptionMsg + e.Message);
            }
        }

        /// <summary>
        /// Renders a page of a PDF file into its image box.
        /// </summary>
        /// <param name="pdfPath">A PDF File Path.</param>
        /// <param name="pageNum">A Page Number.</param>
        /// <param name="pageFileName">The file name stored for the image box.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddControlBoxOfPdf(string pdfPath, int pageNum, string pageFileName)
        {
            Bitmap tmpBitMap = null;
            Image resizeImg = null;

            // The rendering call takes one-based page numbers, while the box names use zero-based
            // indexes, hence the +1.
            using (Bitmap pageBitMap = IPdfPrint.GetBitmapFromPdfPage(pdfPath, pageNum + 1, this.PDFResolution, this.PDFResolution))
                tmpBitMap = MakeFooterHeaderInPdfImage(pageBitMap, 3);

            resizeImg = TwUtil.ResizeImageWithAspect(tmpBitMap, _imgSize.Width, _imgSize.Height);

            // This maps the stored page name back to its box name. An empty name means the box is
            // gone, and RefreshThumbnail then does nothing.
            RefreshThumbnail(FindBoxNameFromImageFileDic(pageFileName), resizeImg);

            tmpBitMap.Dispose();
        }

        /// <summary>
        /// Finds the image box control name stored for a file name.
        /// </summary>
        /// <param name="fileName">The file name stored for the image box.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FindBoxNameFromImageFileDic(string fileName)
        {
            // This runs on the PDF loading thread, so it reads a copy of the map.
            foreach (KeyValuePair<string, string> entry in new List<KeyValuePair<string, string>>(_imageFileNameDic))
            {
                if (entry.Value.Equals(fileName))
                    return entry.Key;
            }
            return "";
        }

        /// <summary>
        /// Make a image file for pdf with aspect ratio
        /// </summary>
        /// <param name="bitMap">bitmap</param>
        /// <param name="bitMapMargin">margin</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Bitmap MakeFooterHeaderInPdfImage(Bitmap bitMap, int bitMapMargin)
        {
            // The canvas grows by the margin on each side, and the page is drawn at its own size
            // in the middle. This leaves a black frame one margin wide. For example, with a margin
            // of 3, a 100x100 page sits on a 106x106 canvas, drawn from offset 3.
            var newBitMapWidth = bitMap.Width + (bitMapMargin * 2);
            var newBitMapHeight = bitMap.Height + (bitMapMargin * 2);
            var newBmp = new Bitmap(newBitMapWidth, newBitMapHeight);

            using (var gp = Graphics.FromImage(newBmp))
            {
                gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var bgBrush = new SolidBrush(Color.Black))
                {
                    gp.FillRectangle(bgBrush, 0, 0, newBitMapWidth, newBitMapHeight);
                }
                gp.DrawImage(bitMap, new Rectangle(bitMapMargin, bitMapMargin, bitMap.Width, bitMap.Height));
            }
            System.GC.Collect();

            return newBmp;
        }

        /// <summary>
        /// Lazy loading selected files
        /// </summary>
        /// <param name="newFileNames">selected files</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LazyLoadSelectedFiles(object newFileNames)
        {
            string[] fileNames = (string[])newFileNames;
            foreach (string fileName in fileNames)
            {
                try
                {
                    // A copy of the map is read, since the UI thread may add or delete boxes
                    // meanwhile.
                    foreach (KeyValuePair<string, string> entry in new List<KeyValuePair<string, string>>(_imageFileNameDic))
                    {
                        if (entry.Value.Equals(fileName))
                        {
                            // This runs once for each box holding this file, so a file that was added
                            // twice gets a thumbnail in both boxes.
                            using (Image source = Image.FromFile(fileName))
                            {
                                Image newImg = TwUtil.ResizeImageWithAspect(source, _imgSize.Width, _imgSize.Height);
                                RefreshThumbnail(entry.Key, newImg);
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // A file that cannot be read keeps its placeholder, and the other files still load.
                    System.Console.WriteLine(Consts.Consts.ImageFileNullExceptionMsg + e.Message);
                }
            }
        }

        /// <summary>
        /// Add a bitmap image
        /// </summary>
        /// <param name="image">image</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddImage(Bitmap image)
        {
            ResizePanelView();
            Image thumbnailImage = TwUtil.ResizeImageWithAspect(image, _imgSize.Width, _imgSize.Height);
            AddImageBox(image, thumbnailImage);
            UpdateImageLocation();
        }

        /// <summary>
        /// Add image file path
        /// </summary>
        /// <param name="fileName">file path</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddImageBox(string fileName)
        {
            AddImageBox(fileName, _addImgImage);
        }

        /// <summary>
        /// Added image file path.
        /// </summary>
        /// <param name="fileName">file path</param>
        /// <param name="convImage">thumbnail image</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddImageBox(string fileName, Image convImage)
        {
            string boxName = AddImageBox(convImage);

            // The file-name map and the bitmap map use the same box names as keys. Each box is in
            // only one of them.
            _imageFileNameDic.Add(boxName, fileName);
        }

        /// <summary>
        /// Added bitmap image.
        /// </summary>
        /// <param name="image">original image</param>
        /// <param name="convImage">thumbnail image</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddImageBox(Image image, Image convImage)
        {
            string boxName = AddImageBox(convImage);

            _imageBitmapDic.Add(boxName, (Bitmap)image);
        }

        /// <summary>
        /// Draw border with images
        /// </summary>
        /// <param name="sender">pictureBox control</param>
        /// <param name="e">pictureBox PaintEvent control</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawImageWithmultipleSelect(Object sender, PaintEventArgs e)
        {
            Color color = TwStyle.GetControlHighlightColor();
            int borderSize = 0;
            // Only selected boxes get a border. Unselected boxes are drawn with a width of 0,
            // which draws nothing.
            if (_fileNameSelectedList.Contains(((PictureBox)sender).Name))
            {
                borderSize = 3;
            }

            ControlPaint.DrawBorder(e.Graphics, ((PictureBox)sender).ClientRectangle,
                color, borderSize, ButtonBorderStyle.Solid,
                color, borderSize, ButtonBorderStyle.Solid,
                color, borderSize, ButtonBorderStyle.Solid,
                color, borderSize, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// File Selected functions.
        /// </summary>
        /// <param name="sender">selected picturebox control</param>
        /// <param name="e">event</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileSelected(Object sender, EventArgs e)
        {
            // The cast is only valid when the event args are MouseEventArgs. PictureBox passes
            // those on a mouse click.
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                // Control alone toggles the box in or out of the selection. Any other modifier
                // state replaces the selection with this box.
                if (ModifierKeys == Keys.Control)
                {
                    if (_fileNameSelectedList.Contains(((Control)sender).Name))
                    {
                        _fileNameSelectedList.Remove(((Control)sender).Name);
                    }
                    else
                    {
                        _fileNameSelectedList.Add(((Control)sender).Name);
                    }
                }
                else
                {
                    _fileNameSelectedList.Clear();
                    _fileNameSelectedList.Add(((Control)sender).Name);
                }

                RefreshImageBorder();
                SetStatusBarText();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Handles the double click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileHandleDoubleClick(object sender, EventArgs e)
        {
            _fileNameSelectedList.Clear();
            _fileNameSelectedList.Add(((Control)sender).Name);
            RefreshImageBorder();
            SetStatusBarText();
            this.Invalidate();
            // A double-click selects only this box and then hands it on at once, as if the add
            // footer button had been clicked.
            customFooterButton.PerformClick();
        }

        /// <summary>
        /// Refresh an images border
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshImageBorder()
        {
            foreach (Control control in _panelView.Controls)
            {
                control.Invalidate();
            }
        }

        /// <summary>
        /// Getting the number of X.
        /// </summary>
        /// <returns>number of X direction</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetColumnCount()
        {
            // Each column is a thumbnail width plus a 30 gap scaled for DPI. At 100% scaling, a
            // width of 780 fits 780 / 250 = 3 columns.
            return this.Width / (_imgSize.Width + TwUtil.GetDPIScaledValue(30));
        }

        /// <summary>
        /// Update image location.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateImageLocation()
        {
            int columnCount = GetColumnCount();
            int countY = 0;
            int countX = 0;

            // The panel is scrolled to the top before the boxes are placed. Locations are relative
            // to what is shown, so doing this first keeps the layout origin fixed.
            _panelView.VerticalScroll.Value = 0;

            // The count is rebuilt from the boxes actually in the panel, so it stays right after
            // deletions.
            _numImages = 0;
            if (_btnAddImage != null)
            {
                _btnAddImage.Visible = false;
            }

            foreach (Control control in _panelView.Controls)
            {
                if (control.Name.StartsWith(Consts.Consts.ImageBoxPrefix))
                {
                    control.Location = new Point(
                        TwUtil.GetDPIScaledValue(15) + TwUtil.GetDPIScaledValue(15) * countX + countX * _imgSize.Width,
                        _topHeaderHeight + TwUtil.GetDPIScaledValue(15) * countY + countY * _imgSize.Height);

                    countX++;
                    _numImages++;

                    // This wraps to a new row after columnCount boxes. If the width fits no box,
                    // columnCount is 0, and the check puts every box on its own row.
                    if (countX >= columnCount)
                    {
                        countY++;
                        countX = 0;
                    }
                }
            }

            // The add button takes the next free grid cell after the last image.
            ProcessAddImagesBtnLoc(countY, countX);
            SetStatusBarText();
            this.Invalidate();

            if (_btnAddImage != null)
            {
                _btnAddImage.Visible = true;
            }
        }

        /// <summary>
        /// Raise the image count changed event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseImageCountChanged()
        {
            ImageCountEventArgs e = new ImageCountEventArgs(_numImages);
            EventHandler<ImageCountEventArgs> handler = (EventHandler<ImageCountEventArgs>)imageCountDelegates[_imageCountEvent];
            if (handler != null)
            {
                handler(null, e);
            }
        }

        /// <summary>
        /// Set a status bar text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetStatusBarText()
        {
            // The text reads as the keyword, then the selected count over the total, for example
            // "Added [2 / 5".
            this.StatusText = SelectedTextKeyword + " [" + _fileNameSelectedList.Count + " / " + _numImages;
        }

        /// <summary>
        /// Process the location of add image button. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessAddImagesBtnLoc(int countY, int countX)
        {
            if (_btnAddImage != null)
            {
                _btnAddImage.Location = new Point(
                    TwUtil.GetDPIScaledValue(15) + TwUtil.GetDPIScaledValue(15) * countX + countX * _imgSize.Width,
                    _topHeaderHeight + TwUtil.GetDPIScaledValue(15) * countY + countY * _imgSize.Height);
            }
        }

        /// <summary>
        /// Handles the MouseLeave event of the _btnAddImage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnAddImage_MouseLeave(object sender, EventArgs e)
        {
            _btnAddImage.BackgroundImage = Resources.ImageZoomIn;
        }

        /// <summary>
        /// Handles the MouseEnter event of the _btnAddImage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnAddImage_MouseEnter(object sender, EventArgs e)
        {
            _btnAddImage.BackgroundImage = Resources.AddImageButtonHover;
        }

        /// <summary>
        /// Handles the Paint event of the _btnAddImage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _btnAddImage_Paint(object sender, PaintEventArgs e)
        {
            PictureBox addButton = (PictureBox)sender;

            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // This color has alpha 51, so it is a light, translucent grey used for both the border
            // and the label.
            Color color = Color.FromArgb(51, 112, 112, 112);
            SolidBrush brush = new SolidBrush(color);
            using (Pen pen = new Pen(brush, TwUtil.GetDPIScaledValue(1)))
                g.DrawRectangle(pen, 0, 0, addButton.Width - TwUtil.GetDPIScaledValue(1), addButton.Height - TwUtil.GetDPIScaledValue(1));
            brush.Dispose();

            SizeF textSize = e.Graphics.MeasureString(addButton.Text, _pictureBoxTextFont);
            // The label band starts 28 DPI-scaled pixels above the bottom edge. Its height is the
            // measured height of the text.
            Rectangle bgRect = new Rectangle(0, addButton.Height - TwUtil.GetDPIScaledValue(28), addButton.Width, (int)textSize.Height);
            TextRenderer.DrawText(e.Graphics, addButton.Text, _pictureBoxTextFont, bgRect, color, this.BackColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
        }

        /// <summary>
        /// This holds the box and its thumbnail so that a parameterless MethodInvoker can carry
        /// both across to the UI thread.
        /// </summary>
        private sealed class ThumbnailAttributes
        {
            public PictureBox imageBox;
            public Image thumbnailImage;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetControlBackgroundImage()
            {
                imageBox.BackgroundImage = thumbnailImage;
            }
        }

        /// <summary>
        /// Set the thumbnail of an image box.
        /// </summary>
        /// <param name="controlBoxName">A picturebox control name.</param>
        /// <param name="thumbnailImage">thumbnail image</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshThumbnail(string controlBoxName, Image thumbnailImage)
        {
            ThumbnailAttributes thumbAttr = new ThumbnailAttributes();
            thumbAttr.thumbnailImage = thumbnailImage;

            // The box can be deleted while its page or file is still loading in the background. A
            // missing name ends the call here, and the thumbnail is dropped.
            if (!_panelView.Controls.ContainsKey(controlBoxName)) return;

            thumbAttr.imageBox = (PictureBox)_panelView.Controls[controlBoxName];

            // This is called from the background loading threads, so a control may only be touched
            // on its owning thread. When InvokeRequired is true, the assignment runs through
            // Invoke and this call returns.
            if (thumbAttr.imageBox != null && thumbAttr.imageBox.InvokeRequired)
            {
                thumbAttr.imageBox.Invoke((MethodInvoker)thumbAttr.SetControlBackgroundImage);
                return;
            }

            if (thumbAttr.imageBox != null)
            {
                thumbAttr.imageBox.BackgroundImage = thumbAttr.thumbnailImage;
            }
        }

        /// <summary>
        /// Add image box.
        /// </summary>
        /// <param name="img">An image.</param>
        /// <returns>Return name of control.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string AddImageBox(Image img)
        {
            PictureBox imgBox;
            imgBox = new PictureBox();
            int boxIndex = _numImages;
            // The name starts at the current image count and counts up past any name already in
            // the panel. After a delete, the count falls below the highest suffix still in use, so
            // the first guess can clash. For example, with box names ending 0, 1 and 2, deleting
            // the first leaves a count of 2; the guess ending in 2 is taken, so the new box gets
            // the name ending in 3.
            while (_panelView.Controls.ContainsKey(Consts.Consts.ImageBoxPrefix + boxIndex))
            {
                boxIndex++;
            }
            imgBox.Name = Consts.Consts.ImageBoxPrefix + boxIndex;
            imgBox.Size = _imgSize;
            imgBox.BorderStyle = BorderStyle.None;
            imgBox.BackColor = Color.White;
            imgBox.BackgroundImage = img;
            imgBox.BackgroundImageLayout = ImageLayout.Center;

            imgBox.Paint += new PaintEventHandler(this.DrawImageWithmultipleSelect);
            // Every box shares one context menu. Its handlers find the box through SourceControl,
            // so they act on whichever box was right-clicked. The menu is built in
            // OnHandleCreated; a box added before that gets a null menu.
            imgBox.ContextMenu = _contextMenu;
            imgBox.Click += new EventHandler(FileSelected);
            imgBox.DoubleClick += new EventHandler(FileHandleDoubleClick);

            _panelView.Controls.Add(imgBox);

            // Adding a box raises the image count at once, before any later layout pass.
            // UpdateImageLocation then sets the count again from the boxes in the panel.
            _numImages++;
            RaiseImageCountChanged();

            return imgBox.Name;
        }
    }
}
