using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelreTo.Styles;

namespace BelreTo.Tests
{
    /// <summary>
    /// Drives controls on a real form under Xvfb through their own event methods.
    /// </summary>
    internal static class TestUi
    {
        static TestUi()
        {
            // An exception in a message handler fails the test instead of opening Mono's dialog.
            Application.ThreadException += (s, e) => throw new InvalidOperationException("Exception on the UI thread", e.Exception);
        }

        public static Form Host(params Control[] controls)
        {
            Form form = new Form { Size = new Size(1000, 700), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Calls the control's own protected or private method, such as OnClick.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length
                    && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            return method.Invoke(target, args);
        }

        /// <summary>Passes a message to the control's own WndProc and gives it back with its result.</summary>
        public static Message Send(Control control, Message message)
        {
            object[] args = { message };
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
            return (Message)args[0];
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Holds Ctrl down in Mono's X11 key table, which Control.ModifierKeys reads.</summary>
        public static void HoldCtrl(bool down)
        {
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Field<byte[]>(keyboard, "key_state_table")[0x11] = (byte)(down ? 0x80 : 0);
        }

        /// <summary>The control a context menu was opened on, as ContextMenu.Show records it.</summary>
        public static void SetSourceControl(ContextMenu menu, Control control)
        {
            typeof(ContextMenu).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == typeof(Control)).SetValue(menu, control);
        }

        /// <summary>Pumps messages until the condition holds or ten seconds pass.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        public static MouseEventArgs Mouse(MouseButtons button, int x = 5, int y = 5, int clicks = 1, int delta = 0)
        {
            return new MouseEventArgs(button, clicks, x, y, delta);
        }

        /// <summary>Paints the control's background and face onto a bitmap through its own methods.</summary>
        public static Bitmap Paint(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Magenta);
                Call(control, "OnPaintBackground", new PaintEventArgs(g, control.ClientRectangle));
                Call(control, "OnPaint", new PaintEventArgs(g, control.ClientRectangle));
            }
            return bitmap;
        }

        public static bool Near(Color expected, Color actual, int tolerance = 40)
        {
            return Math.Abs(expected.R - actual.R) <= tolerance && Math.Abs(expected.G - actual.G) <= tolerance && Math.Abs(expected.B - actual.B) <= tolerance;
        }
    }

    internal class RedStyle : TwDefaultStyle
    {
        public override Color GetControlHighlightColor() => Color.Red;

        public override Color GetButtonNormalColor() => Color.Green;
    }
}
