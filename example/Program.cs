/*
 * Builds a demo window that puts the library's controls on four tabs and writes each of their
 * events to standard output, so their behaviour can be followed from a console. The constructor
 * creates a flat tab control, fills each page through its own Add method and places the tabs in
 * ContainterForm. Picture draws the gradient bitmaps used wherever a control needs an image. The
 * event handlers are closures that read the control's state when the event fires, not when they
 * are attached. Main enables visual styles and runs the form's message loop on a single-threaded
 * apartment thread.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;

namespace BelreTo.Example
{
    /// <summary>
    /// A host program's form: every control of the library on the pages of a flat tab control, each
    /// event written to standard output.
    /// </summary>
    public class ExampleForm : TwForm
    {
        public ExampleForm()
        {
            Text = "BelreTo example";
            Size = new Size(1000, 700);

            TwFlatTabControl tabs = new TwFlatTabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add("Buttons");
            tabs.TabPages.Add("Inputs");
            tabs.TabPages.Add("Pictures");
            tabs.TabPages.Add("Pages");
            // The pages are filled by index in the order they were added: 0 Buttons, 1 Inputs, 2
            // Pictures, 3 Pages.
            AddButtons(tabs.TabPages[0]);
            AddInputs(tabs.TabPages[1]);
            AddPictures(tabs.TabPages[2]);
            AddPages(tabs.TabPages[3]);
            ContainterForm.Controls.Add(tabs);
        }

        private static void Print(string line)
        {
            Console.WriteLine(line);
        }

        /// <summary>
        /// Paints the whole width×height bitmap with a 45-degree linear gradient from one colour to
        /// the other. The Graphics and brush are disposed, and the caller owns the returned bitmap.
        /// </summary>
        private static Bitmap Picture(int width, int height, Color from, Color to)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new LinearGradientBrush(new Rectangle(0, 0, width, height), from, to, 45f))
                g.FillRectangle(brush, 0, 0, width, height);
            return bitmap;
        }

        private void AddButtons(TabPage page)
        {
            // The flat button gets a 32×32 orange-to-red gradient as its image. The other buttons
            // rely on an explicit Size instead.
            TwFlatButton flat = new TwFlatButton { Text = "Flat", ButtonImage = Picture(32, 32, Color.Orange, Color.Red), Location = new Point(20, 20) };
            flat.Click += (s, e) => Print("flat button: clicked");
            TwButton normal = new TwButton { Text = "Normal", Location = new Point(120, 20), Size = new Size(100, 32) };
            normal.Click += (s, e) => Print("button: clicked");
            TwButton confirm = new TwButton { Text = "Confirm", ConfirmButtonStyle = true, Location = new Point(240, 20), Size = new Size(100, 32) };
            confirm.Click += (s, e) => Print("confirm button: clicked");
            TwRoundButton round = new TwRoundButton { Location = new Point(360, 20), Size = new Size(32, 32) };
            round.Click += (s, e) => Print("round button: clicked");
            page.Controls.AddRange(new Control[] { flat, normal, confirm, round });
        }

        private void AddInputs(TabPage page)
        {
            TwCheckBox check = new TwCheckBox { Text = "Check box", Location = new Point(20, 20) };
            // The handler reads check.Value when the event fires, so it prints the new state after
            // each toggle.
            check.OnValueChanged += (s, e) => Print("check box: " + check.Value);
            TwToggleSwitch toggle = new TwToggleSwitch { Location = new Point(200, 20) };
            toggle.OnValueChanged += (s, e) => Print("toggle switch: " + toggle.Value);

            TwRadioButton first = new TwRadioButton { Text = "First choice" };
            first.Location = new Point(20, 70);
            TwRadioButton second = new TwRadioButton { Text = "Second choice" };
            second.Location = new Point(200, 70);
            // Both radio buttons share one handler that casts the sender. It prints only when the
            // sender is now checked, so an event from a button losing its check prints nothing.
            foreach (TwRadioButton radio in new[] { first, second })
                radio.CheckedChanged += (s, e) => { if (((TwRadioButton)s).Checked) Print("radio button: " + ((TwRadioButton)s).Text); };

            TwComboBox combo = new TwComboBox { Location = new Point(20, 120) };
            combo.Items.AddRange(new object[] { "Apple", "Banana", "Cherry" });
            combo.SelectedIndexChanged += (s, e) => Print("combo box: " + combo.SelectedItem);

            TwTextBox text = new TwTextBox { Location = new Point(240, 120), Width = 200 };
            // The text is set before the handler below is attached, so this initial value is never
            // printed.
            text.Text = "Text box";
            // The handler is attached to the first child control, the inner text box where typing
            // happens. The wrapper's Text is read back for the printout.
            text.Controls[0].TextChanged += (s, e) => Print("text box: " + text.Text);

            // The object initializer assigns in order, so Minimum and Maximum are set before
            // Value, and 5 is given within the range 0 to 10.
            TwNumInputBoxNew number = new TwNumInputBoxNew { Location = new Point(20, 170), Width = 120, Minimum = 0, Maximum = 10, Value = 5 };
            number.ValueChanged += (s, e) => Print("numeric input: " + number.Value);

            TwTrackBar track = new TwTrackBar { Location = new Point(200, 170) };
            // The event arguments carry both ends of a change, so one mouse-wheel step up from 0
            // prints "track bar: 0 -> 10".
            track.OnValueChanged += (s, e) => Print("track bar: " + e.OldValue + " -> " + e.NewValue);

            page.Controls.AddRange(new Control[] { check, toggle, first, second, combo, text, number, track });
        }

        private void AddPictures(TabPage page)
        {
            // The 640×480 image is stretched over 320×240, and the selection is reported in image
            // pixels. A drag across 10 screen pixels therefore prints as 20.
            TwSelectablePictureBox picture = new TwSelectablePictureBox
            {
                Location = new Point(20, 20),
                Size = new Size(320, 240),
                BackgroundImage = Picture(640, 480, Color.SkyBlue, Color.DarkBlue),
                BackgroundImageLayout = ImageLayout.Stretch
            };
            picture.OnSelectionRightClick += (s, e) => Print("picture selection: " + picture.GetSelectionRectangleF());

            TwImageListView list = new TwImageListView { Location = new Point(20, 280), Size = new Size(900, 150) };
            list.OnItemClick += (s, e) => Print("image list: item " + e.ImageId + " clicked");
            list.OnItemEditClick += (s, e) => Print("image list: item " + e.ImageId + " to edit");
            list.OnItemCountChanged += (s, e) => Print("image list: " + list.Items.Count + " items");
            list.OnItemSelectedChanged += (s, e) => Print("image list: " + list.SelectedItems.Count + " selected");
            page.Controls.AddRange(new Control[] { picture, list });
            // The images are added after every handler is attached, so the additions can be
            // reported through OnItemCountChanged.
            list.AddImage(Picture(120, 90, Color.Gold, Color.Red));
            list.AddImage(Picture(120, 90, Color.LightGreen, Color.DarkGreen));
            list.AddImage(Picture(120, 90, Color.Plum, Color.Purple));
        }

        private void AddPages(TabPage page)
        {
            // Giving the page view a PopplerPdfPrint lets it count and render PDF pages through
            // the poppler tools.
            TwImagePageView images = new TwImagePageView { Dock = DockStyle.Fill, ImageButtonVisible = true, IPdfPrint = new PopplerPdfPrint(), Text = "Images" };
            // For each handed-on item, the handler prints its runtime type name and the size of
            // the image that GetImage returns. GetImage is called once per item.
            images.OnAddSelected += (s, e) => Print("image page: handed on " + string.Join(", ", e.Data.Select(info => info.GetType().Name + " " + info.GetImage().Size)));
            images.OnImageCountChanged += (s, e) => Print("image page: " + e.Count + " images");
            page.Controls.Add(images);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment, because its clipboard and drag-and-drop
        /// use COM.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // EnableVisualStyles must run before any control is created, so it comes before the
            // form is constructed.
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
