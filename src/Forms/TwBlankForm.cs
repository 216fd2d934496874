/*
 * Builds a borderless white WinForms form that, when it loads, hands a style object to its page
 * views and buttons. The style must be supplied through SetTwStyle before the form loads, because
 * it is only read in OnLoad, after the base Load handlers have run. From there the walk recurses
 * through all child controls and also into each flat tab control's pages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Styles;

namespace BelreTo.Forms
{
    public class TwBlankForm : Form
    {
        /// <summary>
        /// Stays null until SetTwStyle is called; if it is never set, null is what the page views
        /// and buttons receive.
        /// </summary>
        private ITwStyle _style = null;
        private IContainer components = null;

        public TwBlankForm()
        {
            InitializeComponent();
        }

        public void SetTwStyle(ITwStyle twStyle)
        {
            this._style = twStyle;
        }

        private void BlankForm_Load(object sender, EventArgs e)
        {

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetControlStyle(this.Controls);
        }

        private void SetControlStyle(Control.ControlCollection collection)
        {
            foreach (Control control in collection)
            {
                // Exact type comparison, so subclasses of these controls are not matched and get
                // no style.
                if (control.GetType() == typeof(TwFlatTabControl))
                {
                    foreach (Control page in ((TwFlatTabControl)control).TabPages)
                    {
                        this.SetControlStyle(page.Controls);
                    }
                }
                else if (control.GetType() == typeof(TwPageView))
                {
                    ((TwPageView)control).SetTwStyle(this._style);
                }
                else if (control.GetType() == typeof(TwButton))
                {
                    ((TwButton)control).SetTwStyle(this._style);
                }
                // Runs for every control, whether styled or not, so controls nested inside panels
                // and containers are reached too.
                this.SetControlStyle(control.Controls);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BlankForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(252, 263);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Text = "NewForm";
            this.Name = "NewForm";
            this.Load += new System.EventHandler(this.BlankForm_Load);
            this.ResumeLayout(false);
        }
    }
}
