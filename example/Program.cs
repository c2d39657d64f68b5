/*
 * Builds a form holding a button and a text box with a two-item context menu, registers it through
 * UiaObjectAccessor, then calls its accessibility objects the way a UI Automation client would. It
 * first gets a provider by sending WM_GETOBJECT to the button's window and prints its properties,
 * parent and next sibling. Next it sets and reads back the text box's value pattern and searches
 * the form by automation id. Last, with UIASupport recording on, it types into the focused text
 * box and lists the context menu's items, then turns recording off and closes the form. Every UIA
 * member is reached through _Uia by reflection.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.LorsaLio;
using Autodesk.UiaSupport;

namespace LorsaLio.Example
{
    /// <summary>
    /// Registers a form with LorsaLio, then plays UI Automation's part on the stand-ins.
    /// </summary>
    public static class Program
    {
        private const int NamePropertyId = 30005;
        private const int ControlTypePropertyId = 30003;
        private const int NavigateDirection_Parent = 0;
        private const int NavigateDirection_NextSibling = 1;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageW(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [STAThread]
        public static void Main()
        {
            var button = new Button { Name = "OkButton", Text = "OK" };
            var textBox = new TextBox { Name = "NameBox", AccessibleRole = AccessibleRole.Text, Top = 40 };
            textBox.ContextMenuStrip = new ContextMenuStrip();
            textBox.ContextMenuStrip.Items.Add("Copy");
            textBox.ContextMenuStrip.Items.Add("Paste");
            var form = new Form { Name = "MainForm", Text = "Demo" };
            form.Controls.Add(button);
            form.Controls.Add(textBox);
            form.Show();
            UiaObjectAccessor.AddFormAcessible(new FormAccessible(form, null));

            // With RootObjectId as lParam, WM_GETOBJECT asks the window for its provider and
            // returns an IUnknown pointer. GetObjectForIUnknown wraps that pointer, and Release
            // then drops the pointer's own reference once the wrapper holds one.
            IntPtr result = SendMessageW(button.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, (IntPtr)UiaCoreProviderApi.RootObjectId);
            object provider = Marshal.GetObjectForIUnknown(result);
            Marshal.Release(result);
            Console.WriteLine("WM_GETOBJECT on the button: Name {0}, AutomationId {1}, ControlType {2}",
                _Uia(provider, "GetPropertyValue", NamePropertyId), _Uia(provider, "GetPropertyValue", UIA.UIA.AutomationIdPropertyId),
                _Uia(provider, "GetPropertyValue", ControlTypePropertyId));

            Console.WriteLine("Parent: {0}", _Describe(_Uia(provider, "Navigate", NavigateDirection_Parent)));
            Console.WriteLine("Next sibling: {0}", _Describe(_Uia(provider, "Navigate", NavigateDirection_NextSibling)));

            var text = UiaObjectAccessor.TryGetAccessible(textBox.Handle);
            object value = text.GetPattern(UIA.UIA.ValuePatternId);
            _Uia(value, "SetValue", "Ada");
            // The property getter is invoked as get_Value because that is the method name
            // reflection sees.
            Console.WriteLine("Value after SetValue(\"Ada\"): {0}", _Uia(value, "get_Value"));

            object container = UiaObjectAccessor.TryGetAccessible(form.Handle);
            // A null start item makes the search begin at the start of the form's items. The
            // second search uses an id that no control has; if it returns null, _Describe prints
            // "null".
            Console.WriteLine("FindItemByProperty({0}): {1}", text.AutomationId,
                _Describe(_Uia(container, "FindItemByProperty", null, UIA.UIA.AutomationIdPropertyId, text.AutomationId)));
            Console.WriteLine("FindItemByProperty(Form_MainForm_Demo.Missing): {0}",
                _Describe(_Uia(container, "FindItemByProperty", null, UIA.UIA.AutomationIdPropertyId, "Form_MainForm_Demo.Missing")));

            // Recording stays on only for the focus, typing and menu steps and is cleared at the
            // end.
            UIASupport.IsUIARecordingEnabled = true;
            textBox.Focus();
            Console.WriteLine("Recording; typing \"Grace\" into the focused text box:");
            textBox.Text = "Grace";

            Console.WriteLine("Recording; opening the context menu:");
            textBox.ContextMenuStrip.Show(textBox, new Point(0, textBox.Height));
            var menu = UiaObjectAccessor.TryGetAccessible(textBox.ContextMenuStrip.Handle);
            // The foreach casts each child to UiaAccessibleObjectBase and throws
            // InvalidCastException on any other type.
            foreach (UiaAccessibleObjectBase item in menu.Children)
            {
                Console.WriteLine("Menu item: {0} ({1})", item.Name, item.GetType().Name);
            }
            textBox.ContextMenuStrip.Close();
            UIASupport.IsUIARecordingEnabled = false;

            form.Close();
        }

        /// <summary>
        /// Calls a member of the UIA interface that the object implements, as UIA's client side would.
        /// (The UIA interfaces are embedded interop types, which another assembly can't name.)
        /// </summary>
        private static object _Uia(object target, string member, params object[] args)
        {
            // The first interface declaring the member wins. GetMethod throws
            // AmbiguousMatchException if one interface overloads the name, and Invoke wraps errors
            // from the member in TargetInvocationException.
            foreach (Type type in target.GetType().GetInterfaces())
            {
                var method = type.GetMethod(member);
                if (method != null)
                    return method.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, member);
        }

        /// <summary>
        /// Formats a provider as "AutomationId (Name)", for example "OkButton-like id (OK)"; null
        /// stays "null".
        /// </summary>
        private static string _Describe(object provider)
        {
            if (provider == null)
                return "null";
            return string.Format("{0} ({1})", _Uia(provider, "GetPropertyValue", UIA.UIA.AutomationIdPropertyId), _Uia(provider, "GetPropertyValue", NamePropertyId));
        }
    }
}
