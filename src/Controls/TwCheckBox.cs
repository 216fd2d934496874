/*
 * A self-drawn check box built on TwPanel that holds a boolean Value and a text label. A left
 * click flips the value, raises OnValueChanged through an EventHandlerList and repaints; setting
 * Value from code also raises the event. Mouse enter, leave, down and up only set hover and
 * pressed flags and invalidate. OnPaint reads those flags and Value to choose between an outlined
 * box and a checked image, then draws the text. SetBoundsCore fixes the size: height is the
 * DPI-scaled 32 and width follows the measured text plus TextMargin.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    /// <summary>
    /// BelreTo 复选框控件 - BelreTo主题化的CheckBox
    /// 包含完整的样式系统集成，符合BelreTo主题规范
    /// </summary>
    public class TwCheckBox : TwPanel
    {
        // 复选框特有的样式常量
        private readonly int CheckBoxSize;
        /// <summary>
        /// Left offset of the label, also added to the measured text width when sizing the control;
        /// set once in the constructor from a DPI-scaled 10.
        /// </summary>
        private readonly int TextMargin;

        // 增强样式系统
        private ToolTip m_ToolTip;
        /// <summary>
        /// Assigned a TwDefaultStyle in the constructor; TwStyleOnThemeChanged reads its control
        /// fore colour.
        /// </summary>
        public ITwStyle TwStyle;

        // 复选框状态
        private bool m_Value;
        private string m_DisplayValue;
        /// <summary>
        /// Set by OnMouseEnter and OnMouseLeave; together with m_IsPressed it picks the outline
        /// colour and whether a checked box gets an outline over its image.
        /// </summary>
        private bool m_IsMouseHover;
        private bool m_IsPressed;

        // 事件声明
        private static readonly object EventValueChangedKey = new object();
        /// <summary>
        /// Holds OnValueChanged subscribers under EventValueChangedKey.
        /// </summary>
        protected EventHandlerList valueChangedEventDelegates;

        /// <summary>
        /// 初始化控件布局
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "CheckBox";
            this.Size = new System.Drawing.Size(142, TwUtil.GetDPIScaledValue(32));
            this.Click += new EventHandler(OnClick_TwCheckBox);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 文本值
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                return m_DisplayValue;
            }
            set
            {
                // The text must be stored first because SetBoundsCore ignores the width passed to
                // it and recomputes the width from m_DisplayValue, so the zeros on the next line
                // are replaced there.
                m_DisplayValue = value;
                SetBoundsCore(Location.X, Location.Y, 0, 0, BoundsSpecified.Width);
                OnResize(EventArgs.Empty);
                // 设置工具提示
                m_ToolTip.SetToolTip(this, m_DisplayValue);
            }
        }
        
        // 定义bool值属性
        [Category("Behavior")]
        [Description("")]
        public bool Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // The comparison only guards the assignment; the event below fires on every set,
                // even when the value is unchanged, so handlers can see repeated notifications.
                if (m_Value != value)
                {
                    // 如果值发生变化的时候，直接切换_value值。
                    m_Value = value;
                }
                // 不管是否发生变化，调用方法重绘一下checkbox。
                RaiseValueChangedEvent(m_Value);
                Invalidate();
            }
        }
        
        // 复选框状态改变事件
        private void RaiseValueChangedEvent(bool value)
        {
            EventHandler eventHandler;
            // No handlers run while the control is hosted by a designer.
            if (DesignMode)
            {
                return;
            }
            // The indexer returns the combined delegate stored for the key, or null when nothing
            // is subscribed.
            eventHandler = (EventHandler)(valueChangedEventDelegates[EventValueChangedKey]);
            // 判断eventhandler 是不是等于null
            if (eventHandler == null)
            {
                return;
            } 
            // Handlers get an empty EventArgs, so they must read the new state from Value.
            eventHandler(this, new EventArgs());
        }
        
        // 公开的复选框状态改变的事件
        public event EventHandler OnValueChanged
        {
            add
            {
                // AddHandler combines with any delegate already under the key, so several
                // subscribers all run, in subscription order.
                valueChangedEventDelegates.AddHandler(EventValueChangedKey, value);
            }

            remove
            {
                valueChangedEventDelegates.RemoveHandler(EventValueChangedKey, value);
            }
        }

        /// <summary>
        /// 设置控件的边界属性
        /// </summary>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="specified">指定的边界</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Height is forced on every call whatever the caller asked; at 100% scaling it stays
            // 32.
            height = TwUtil.GetDPIScaledValue(32); // 使用适中的高度
            // Width is replaced by the text-derived width, so setting Width or Size from outside
            // does not change it. For example, text measured at 58.7 px with TextMargin 10 gives
            // 10 + 58 = 68.
            width = GetPositionWidth();
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// 获取位置宽度 - 根据文本计算控件宽度
        /// </summary>
        /// <returns>控件宽度</returns>
        private int GetPositionWidth()
        {
            Image bitmap;
            Graphics graphics;
            SizeF sizeF;
            int DisplayWidth = 0;
            // A 1x1 bitmap supplies a Graphics for measuring text outside of painting; both are
            // disposed before returning.
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
            sizeF = graphics.MeasureString(m_DisplayValue, Font);
            DisplayWidth = TextMargin + (int)sizeF.Width;
            graphics.Dispose();
            bitmap.Dispose();
            
            return DisplayWidth;
        }

        /// <summary>
        /// 鼠标按下事件处理
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Pressed only changes the drawing: a filled box when unchecked, the pressed image
            // when checked. The value itself changes in the Click handler.
            m_IsPressed = true;
            Invalidate();
        }

        /// <summary>
        /// 鼠标释放事件处理
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_IsPressed = false;
            Invalidate();
        }

        /// <summary>
        /// 鼠标进入事件处理
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            m_IsMouseHover = true;
            Invalidate();
        }

        /// <summary>
        /// 鼠标离开事件处理
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_IsMouseHover = false;
            Invalidate();
        }

        /// <summary>
        /// 控件绘制事件处理 - 使用BelreTo现代化设计
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The box is drawn before the text, and base.OnPaint comes last, so anything the base
            // paints lands on top of both.
            SetCheckBoxColorByState(e);

            // 绘制文本
            DrawTwText(e);

            base.OnPaint(e);
        }

        /// <summary>
        /// 绘制文本
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        private void DrawTwText(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // 计算文本位置
            var sf = g.MeasureString(m_DisplayValue, this.Font);
            var brush = new SolidBrush(Color.Black);
            // Height / 2 is integer division before the float maths; with Height 32 and a text
            // height of 18 the text top is 16 - 9 + 1 = 8.
            float textY = this.Height / 2 - sf.Height / 2f + 1f;
            StringFormat sfFormat = new StringFormat();
            // Text starts at x = TextMargin, the same margin counted in GetPositionWidth.
            g.DrawString(m_DisplayValue, this.Font, brush, TextMargin, textY, sfFormat);
            brush.Dispose();
            sfFormat.Dispose();
        }

        /// <summary>
        /// 设置复选框颜色
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        private void SetCheckBoxColorByState(PaintEventArgs e)
        {
            // The background is copied from the parent on every paint so the control blends into
            // whatever it sits on.
            this.BackColor = Parent.BackColor;

            if (m_Value)
            {
                DrawEEStyleCheckBox(e);
            }
            else
            {
                DrawTwCheckBox(e);
            }
        }

        /// <summary>
        /// 获取绘制画刷
        /// </summary>
        /// <returns>绘制画刷</returns>
        private Color GetPaintBrush()
        {
            // Opaque black only while hovering without pressing; otherwise black at alpha 204,
            // about 80% opacity.
            if (m_IsMouseHover && !m_IsPressed)
            {
                return Color.Black;
            }

            return Color.FromArgb(204, 0, 0, 0);
        }

        /// <summary>
        /// 根据tw样式绘制复选框
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        private void DrawTwCheckBox(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var solidBrush = new SolidBrush(GetPaintBrush());
            using (var pen = new Pen(solidBrush, 2.0f))
            {
                // The box is vertically centred, and the same offset is used for x. With Height 32
                // and CheckBoxSize 25, integer division gives 16 - 12 = 4, so the square spans 4
                // to 29.
                var borderX = this.Height / 2 - CheckBoxSize / 2;
                graphics.DrawRectangle(pen, borderX, borderX, CheckBoxSize, CheckBoxSize);

                if (m_IsPressed)
                {
                    // While pressed, the square is filled with the same colour as its border.
                    graphics.FillRectangle(solidBrush, borderX, borderX, CheckBoxSize, CheckBoxSize);
                }
            }
            solidBrush.Dispose();
        }

        /// <summary>
        /// 使用EE风格绘制复选框
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        private void DrawEEStyleCheckBox(PaintEventArgs e)
        {
            // 将选中图片绘制到屏幕上
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            int borderX = this.Height / 2 - CheckBoxSize / 2;
            // The image starts at the same offset as the outline and is drawn at its pixel size
            // scaled for DPI; the using block disposes the image from GetCheckImage once drawn.
            using (Image checkImage = GetCheckImage())
                g.DrawImage(checkImage, borderX, borderX, TwUtil.GetDPIScaledValue(checkImage.Width), TwUtil.GetDPIScaledValue(checkImage.Height));

            // 鼠标悬停且未按下时绘制边框
            if (m_IsMouseHover && !m_IsPressed)
            {
                // Reuses the unchecked drawing for the hover outline. Because this branch requires
                // not pressed, DrawTwCheckBox draws only the border and skips the fill.
                DrawTwCheckBox(e);
            }
        }

        /// <summary>
        /// 获取选中图片
        /// </summary>
        /// <returns>选中图片</returns>
        private Image GetCheckImage()
        {
            // The pressed variant is shown while the mouse button is held on a checked box.
            return m_IsPressed
                ? BelreTo.Properties.Resources.CheckBoxCheckedPressed
                : BelreTo.Properties.Resources.CheckBoxChecked;
        }

        /// <summary>
        /// 样式系统 - 主题更改响应
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void TwStyleOnThemeChanged(object sender, EventArgs e)
        {
            Invalidate();
            // A repaint is requested, then BackColor takes the style's control fore colour.
            this.BackColor = TwStyle.GetControlForeColor();
        }

        /// <summary>
        /// 鼠标点击事件 - 左键点击时切换选择状态
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void OnClick_TwCheckBox(Object sender, EventArgs e)
        {
            // Only left-button clicks toggle; other buttons leave the value alone and fire
            // nothing.
            if (((MouseEventArgs)e).Button != MouseButtons.Left)
            {
                return;
            }

            // Toggles the field directly rather than through Value, then raises the event and
            // repaints just as the setter does.
            m_Value = !m_Value;
            RaiseValueChangedEvent(m_Value);
            Invalidate();
        }

        /// <summary>
        /// 构造函数 - 初始化复选框控件
        /// </summary>
        public TwCheckBox()
        {
            // 初始化样式常量
            CheckBoxSize = 25;
            // TextMargin and the tooltip must exist before InitializeComponent, because its Size
            // assignment runs SetBoundsCore and GetPositionWidth.
            TextMargin = TwUtil.GetDPIScaledValue(10);
            m_ToolTip = new ToolTip();
            valueChangedEventDelegates = new EventHandlerList();
            
            // 设置控件属性
            InitializeComponent();
            // Double buffering keeps the frequent hover and press repaints from flickering.
            this.DoubleBuffered = true;
            this.ForeColor = Color.Black;
            this.MinimumSize = new Size(100, 32);
            this.TabStop = true;
            TwStyle = new TwDefaultStyle();
        }
    }
}
