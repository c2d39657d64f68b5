using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Autodesk.LorsaLio;

namespace LorsaLio.Tests
{
    /// <summary>
    /// The form of the jobs: a Button, a Label, and a TextBox with a context menu of two items, shown.
    /// </summary>
    internal sealed class DemoForm : IDisposable
    {
        public readonly Form Form = new Form { Name = "MainForm", Text = "Demo" };
        public readonly Button Button = new Button { Name = "OkButton", Text = "OK" };
        public readonly Label Label = new Label { Text = "Name:", Top = 30 };
        public readonly TextBox TextBox = new TextBox { Name = "NameBox", AccessibleRole = AccessibleRole.Text, Top = 60 };
        public readonly ContextMenuStrip Menu = new ContextMenuStrip();
        public FormAccessible Accessible;

        public DemoForm()
        {
            Menu.Items.Add("Copy");
            Menu.Items.Add("Paste");
            TextBox.ContextMenuStrip = Menu;
            Form.Controls.AddRange(new Control[] { Button, Label, TextBox });
            Form.Show();
        }

        public DemoForm Register()
        {
            Accessible = new FormAccessible(Form, null);
            UiaObjectAccessor.AddFormAcessible(Accessible);
            return this;
        }

        public UiaAccessibleObjectBase Of(Control control) => UiaObjectAccessor.TryGetAccessible(control.Handle);

        public void Dispose()
        {
            Form.Dispose();
            Menu.Dispose();
        }
    }

    /// <summary>
    /// Plays the parts of UI Automation and of the user.
    /// </summary>
    internal static class Uia
    {
        public const int NamePropertyId = 30005;

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageW(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Calls a member of a UIA interface that target implements: they are embedded interop types,
        /// which the tests can't name.
        /// </summary>
        public static object Call(object target, string member, params object[] args)
        {
            foreach (Type type in target.GetType().GetInterfaces())
            {
                MethodInfo method = type.GetMethod(member);
                if (method != null)
                    return method.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, member);
        }

        public static object Name(object provider) => Call(provider, "GetPropertyValue", NamePropertyId);

        /// <summary>
        /// A mouse press and release at the control's point, through the control's own mouse handling.
        /// </summary>
        public static void Click(Control control, int x, int y)
        {
            var args = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            foreach (string handler in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }

        [DllImport("libc")]
        private static extern int pipe(int[] fds);

        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        [DllImport("libc")]
        private static extern int close(int fd);

        [DllImport("libc")]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        /// <summary>
        /// What the stand-ins print (the events UIA is given) while action runs.
        /// </summary>
        public static string Events(Action action)
        {
            var fds = new int[2];
            if (pipe(fds) != 0)
                throw new IOException("pipe failed");
            int stdout = dup(1);
            dup2(fds[1], 1);
            try
            {
                action();
            }
            finally
            {
                dup2(stdout, 1);
                close(stdout);
                close(fds[1]);
            }
            var output = new MemoryStream();
            var buffer = new byte[4096];
            long count;
            while ((count = (long)read(fds[0], buffer, (IntPtr)buffer.Length)) > 0)
                output.Write(buffer, 0, (int)count);
            close(fds[0]);
            return Encoding.UTF8.GetString(output.ToArray());
        }
    }
}
