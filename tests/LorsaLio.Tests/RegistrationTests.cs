/*
 * Checks how registering the demo form builds its accessible tree and hooks window procedures.
 * Register gives each control an accessible chosen by its role and records it by window handle.
 * Controls without an accessible are left out, and their children join the nearest ancestor that
 * has one. The hook answers WM_GETOBJECT for the root object id with the control's provider and
 * passes other messages to the former procedure. Disposing a control removes its map entry and its
 * hook.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.LorsaLio;
using Xunit;

namespace LorsaLio.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// Matches a window procedure so that a delegate can be installed by SetWindowLongPtr.
        /// s_former stays in a static field so that it is not collected while a window still calls
        /// it.
        /// </summary>
        private delegate IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A window's procedure before LorsaLio hooks it.
        /// </summary>
        private static readonly WindowProc s_former = (hwnd, msg, wParam, lParam) => (IntPtr)(msg + lParam.ToInt64());

        /// <summary>
        /// With GWLP_WNDPROC this replaces a window's procedure. It is called before Register, so
        /// the hook chains to s_former.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
        private static extern IntPtr SetWindowLongPtr(IntPtr hwnd, int index, IntPtr value);

        [Fact]
        public void RegisteringAFormBuildsTheTreeByRole()
        {
            using (var demo = new DemoForm().Register())
            {
                var children = demo.Accessible.Children;
                // The Label's role maps to no accessible type, so the form has two children, not
                // three. The text box gets TextAccessible through its Text role.
                Assert.Equal(new[] { typeof(ButtonAccessible), typeof(TextAccessible) }, children.Select(c => c.GetType()));
                Assert.Equal("Form_MainForm_Demo.Button_OkButton", children[0].AutomationId);
                Assert.Equal("Form_MainForm_Demo.TextBox_NameBox", children[1].AutomationId);
                Assert.Null(demo.Of(demo.Label));

                // The text box's context menu becomes its only child, is registered under the
                // menu's handle, and has no children until it is shown.
                var menu = Assert.IsType<MenuAccessible>(Assert.Single(children[1].Children));
                Assert.Same(menu, demo.Of(demo.Menu));
                Assert.Equal(0, menu.ChildrenCount);

                demo.Menu.Show(demo.TextBox, 0, 0);
                // Showing the menu adds one MenuItemAccessible per item, named by the item's text
                // and holding the item as VirtualItem.
                Assert.Equal(new[] { "Copy", "Paste" }, menu.Children.Select(c => Assert.IsType<MenuItemAccessible>(c).Name));
                Assert.Same(demo.Menu.Items[1], menu.Children[1].VirtualItem);
            }
        }

        [Fact]
        public void AControlWithoutAnAccessibleHandsItsChildrenToItsParent()
        {
            using (var demo = new DemoForm())
            {
                var panel = new Panel { Name = "Buttons", Top = 90 };
                var button = new Button { Name = "CancelButton" };
                panel.Controls.Add(button);
                demo.Form.Controls.Add(panel);
                demo.Register();

                // The Panel has no accessible, so its button hangs from the form accessible, and
                // the button's id leaves the panel out.
                Assert.Null(demo.Of(panel));
                Assert.Same(demo.Accessible, demo.Of(button).Parent);
                Assert.Equal("Form_MainForm_Demo.Button_CancelButton", demo.Of(button).AutomationId);
            }
        }

        [Fact]
        public void WmGetObjectReturnsTheProviderOfAHookedControl()
        {
            using (var demo = new DemoForm().Register())
            {
                // With the root object id as lParam the reply is a COM pointer that holds a
                // reference, so it is released after being wrapped.
                IntPtr result = Uia.SendMessageW(demo.Button.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, (IntPtr)UiaCoreProviderApi.RootObjectId);
                Assert.NotEqual(IntPtr.Zero, result);
                object provider = Marshal.GetObjectForIUnknown(result);
                Marshal.Release(result);

                Assert.Same(ElementProxy.StaticWrap(demo.Of(demo.Button)), provider);
                Assert.Equal("OK", Uia.Name(provider));
                Assert.Equal("Form_MainForm_Demo.Button_OkButton", Uia.Call(provider, "GetPropertyValue", UIA.UIA.AutomationIdPropertyId));
                Assert.Equal(50000, Uia.Call(provider, "GetPropertyValue", 30003));

                // A 64-bit process may get the object id zero-extended.
                IntPtr zeroExtended = (IntPtr)(long)unchecked((uint)UiaCoreProviderApi.RootObjectId);
                // IsGetUiaObject accepts the id in this width too, and the hook returns the same
                // provider.
                Assert.True(UiaObjectAccessor.IsGetUiaObject(Message.Create(demo.Button.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, zeroExtended)));
                result = Uia.SendMessageW(demo.Button.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, zeroExtended);
                Assert.Same(provider, Marshal.GetObjectForIUnknown(result));
                Marshal.Release(result);
            }
        }

        [Fact]
        public void WmGetObjectGivesNothingWithoutAnAccessible()
        {
            using (var demo = new DemoForm().Register())
            using (var stranger = new Button())
            {
                // An unregistered button and the Label, which has no accessible, both get zero.
                Assert.Equal(IntPtr.Zero, Uia.SendMessageW(stranger.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, (IntPtr)UiaCoreProviderApi.RootObjectId));
                Assert.Equal(IntPtr.Zero, Uia.SendMessageW(demo.Label.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, (IntPtr)UiaCoreProviderApi.RootObjectId));
            }
        }

        [Fact]
        public void TheHookPassesOtherMessagesToTheFormerProcedure()
        {
            using (var demo = new DemoForm())
            {
                SetWindowLongPtr(demo.Button.Handle, User32Api.GWLP_WNDPROC, Marshal.GetFunctionPointerForDelegate(s_former));
                demo.Register();

                // s_former returns msg plus lParam, which shows who answered. WM_GETOBJECT with
                // object id -4 is not a root request and comes back as WM_GETOBJECT - 4. Message
                // 0x400 with lParam 1 gives 0x401.
                Assert.Equal((IntPtr)(User32Api.WM_GETOBJECT - 4), Uia.SendMessageW(demo.Button.Handle, User32Api.WM_GETOBJECT, IntPtr.Zero, (IntPtr)(-4)));
                Assert.Equal((IntPtr)0x401, Uia.SendMessageW(demo.Button.Handle, 0x400, IntPtr.Zero, (IntPtr)1));
            }
        }

        [Fact]
        public void ADisposedControlLeavesItsParentAndTheHandleMap()
        {
            using (var demo = new DemoForm())
            {
                // The handles are read while the controls are live, so the map and the windows can
                // still be queried after disposal.
                IntPtr text = demo.TextBox.Handle, menu = demo.Menu.Handle;
                // Only the menu gets the former procedure, so its reply after disposal shows that
                // its hook was removed.
                SetWindowLongPtr(menu, User32Api.GWLP_WNDPROC, Marshal.GetFunctionPointerForDelegate(s_former));
                var textAccessible = demo.Register().Of(demo.TextBox);

                demo.TextBox.Dispose();

                // Disposing the text box drops its accessible from the form's children and drops
                // both it and its context menu from the handle map.
                Assert.DoesNotContain(textAccessible, demo.Accessible.Children);
                Assert.Null(UiaObjectAccessor.TryGetAccessible(text));
                Assert.Null(UiaObjectAccessor.TryGetAccessible(menu));
                Assert.Equal(IntPtr.Zero, Uia.SendMessageW(text, User32Api.WM_GETOBJECT, IntPtr.Zero, (IntPtr)UiaCoreProviderApi.RootObjectId));
                // The menu outlives the text box: its messages reach its own procedure again.
                Assert.Equal((IntPtr)0x401, Uia.SendMessageW(menu, 0x400, IntPtr.Zero, (IntPtr)1));

                var list = new ListBox { Top = 90 };
                demo.Form.Controls.Add(list);
                // Here the container and its item are built by hand on the list box. Disposing the
                // list must still remove the container from the form's children.
                UiaAccessibleObjectBase container = new SelectionAccessible(list, demo.Accessible);
                new SelectionItemAccessible(list, container);
                list.Dispose();
                Assert.DoesNotContain(container, demo.Accessible.Children);
            }
        }
    }
}
