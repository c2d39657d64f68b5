/*
 * Checks what the provider from ElementProxy.StaticWrap answers for the demo form's accessibles:
 * properties, patterns, options, bounds, focus and navigation. It also checks the events printed
 * when the text box value changes or the button is clicked, the form's FindItemByProperty search,
 * and the raw core and user32 calls. UIA members are reached through Uia.Call, because the interop
 * interfaces can't be named here. StaticWrap returns the same wrapper for the same accessible, and
 * the Assert.Same checks rely on this.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.LorsaLio;
using Autodesk.UiaSupport;
using Xunit;

namespace LorsaLio.Tests
{
    public class ProviderTests
    {
        /// <summary>
        /// These match the NavigateDirection values and are passed to Navigate as plain ints.
        /// </summary>
        private const int Parent = 0, NextSibling = 1, PreviousSibling = 2, FirstChild = 3, LastChild = 4;
        private const int ValueValuePropertyId = 30045;

        [Fact]
        public void TheProviderAnswersTheAccessiblesProperties()
        {
            using (var demo = new DemoForm().Register())
            {
                var button = demo.Of(demo.Button);
                var proxy = ElementProxy.StaticWrap(button);
                var text = ElementProxy.StaticWrap(demo.Of(demo.TextBox));
                Func<object, int, object> property = (provider, id) => Uia.Call(provider, "GetPropertyValue", id);

                // The id joins the form's type, Name and Text with the control's type and Name:
                // MainForm and Demo with Button and OkButton give
                // Form_MainForm_Demo.Button_OkButton.
                Assert.Equal("Form_MainForm_Demo.Button_OkButton", property(proxy, UIA.UIA.AutomationIdPropertyId));
                Assert.Equal("System.Windows.Forms.Button", property(proxy, 30012));
                // The button and the form are named by their text, while the text box, whose text
                // is empty, is named by its Name.
                Assert.Equal(new object[] { "OK", "NameBox", "Demo" },
                    new[] { Uia.Name(proxy), Uia.Name(text), Uia.Name(ElementProxy.StaticWrap(demo.Accessible)) });
                Assert.Equal(new object[] { 50000, 50004 }, new[] { property(proxy, 30003), property(text, 30003) });
                Assert.Equal("WinForm", property(proxy, 30024));
                Assert.Null(property(proxy, 30001));

                // The button accessible is its own invoke pattern object and offers no value
                // pattern.
                Assert.Same(button, Uia.Call(proxy, "GetPatternProvider", UIA.UIA.InvokePatternId));
                Assert.Null(Uia.Call(proxy, "GetPatternProvider", UIA.UIA.ValuePatternId));
                // ServerSideProvider (2) combined with UseComThreading (32) gives 34.
                Assert.Equal(2 | 32, Convert.ToInt32(Uia.Call(proxy, "get_ProviderOptions")));
                Assert.Null(Uia.Call(proxy, "get_HostRawElementProvider"));
                demo.Menu.Show(demo.TextBox, Point.Empty);
                var item = ElementProxy.StaticWrap(demo.Of(demo.Menu).Children[0]);
                // A menu item's host provider is the item's own wrapper, while the button's host
                // provider is null.
                Assert.Same(item, Uia.Call(item, "get_HostRawElementProvider"));
                Assert.Equal(false, property(item, 30008));

                // The rectangle is an embedded UiaRect, so its fields are read by reflection; left
                // and top equal the button's screen origin.
                object rect = Uia.Call(proxy, "get_BoundingRectangle");
                Func<string, double> side = name => (double)rect.GetType().GetField(name).GetValue(rect);
                Point origin = demo.Button.PointToScreen(Point.Empty);
                Assert.Equal(new double[] { origin.X, origin.Y, demo.Button.Width, demo.Button.Height },
                    new[] { side("left"), side("top"), side("width"), side("height") });

                Uia.Call(text, "SetFocus");
                // SetFocus moves keyboard focus, so property 30008 turns false for the button and
                // true for the text box.
                Assert.Equal(new object[] { false, true }, new[] { property(proxy, 30008), property(text, 30008) });

                Assert.Equal(true, property(proxy, 30010));
                demo.Button.Enabled = false;
                // Property 30010 follows the button's Enabled flag.
                Assert.Equal(false, property(proxy, 30010));
            }
        }

        [Fact]
        public void NavigationFollowsTheTreeAndStopsAtItsEnds()
        {
            using (var demo = new DemoForm().Register())
            {
                var form = ElementProxy.StaticWrap(demo.Accessible);
                var button = ElementProxy.StaticWrap(demo.Of(demo.Button));
                var text = ElementProxy.StaticWrap(demo.Of(demo.TextBox));

                // The Label has no accessible, so it is skipped: the button's next sibling and the
                // form's last child are both the text box.
                Assert.Same(form, Uia.Call(button, "Navigate", Parent));
                Assert.Same(text, Uia.Call(button, "Navigate", NextSibling));
                Assert.Same(button, Uia.Call(text, "Navigate", PreviousSibling));
                Assert.Same(button, Uia.Call(form, "Navigate", FirstChild));
                Assert.Same(text, Uia.Call(form, "Navigate", LastChild));

                // Each step past an end returns null: before the first child, after the last
                // child, above the form, and below a button with no children.
                Assert.Null(Uia.Call(button, "Navigate", PreviousSibling));
                Assert.Null(Uia.Call(text, "Navigate", NextSibling));
                Assert.Null(Uia.Call(form, "Navigate", Parent));
                Assert.Null(Uia.Call(button, "Navigate", FirstChild));
            }
        }

        [Fact]
        public void TheTextBoxValueIsSetAndReadAndRaisedWhileRecordingWithFocus()
        {
            using (var demo = new DemoForm().Register())
            {
                // SetValue on the value pattern writes through to TextBox.Text, and get_Value
                // reads it back.
                object value = demo.Of(demo.TextBox).GetPattern(UIA.UIA.ValuePatternId);
                Uia.Call(value, "SetValue", "Ada");
                Assert.Equal("Ada", demo.TextBox.Text);
                Assert.Equal("Ada", Uia.Call(value, "get_Value"));
                Assert.Equal(0, Uia.Call(value, "get_IsReadOnly"));

                demo.TextBox.Focus();
                // Outside recording, a text change prints nothing even when the text box has
                // focus.
                Assert.Equal("", Uia.Events(() => demo.TextBox.Text = "Not recorded"));
                UIASupport.IsUIARecordingEnabled = true;
                try
                {
                    // While recording, with focus on the text box, one value-changed event carries
                    // the new text in quotes.
                    Assert.Equal($"UiaRaiseAutomationPropertyChangedEvent: property {ValueValuePropertyId}, new value \"Grace\"\n",
                        Uia.Events(() => demo.TextBox.Text = "Grace"));
                    demo.Button.Focus();
                    // Once focus moves to the button, text changes are not raised even while
                    // recording.
                    Assert.Equal("", Uia.Events(() => demo.TextBox.Text = "Not focused"));
                }
                finally
                {
                    UIASupport.IsUIARecordingEnabled = false;
                }
            }
        }

        [Fact]
        public void AClickOnTheButtonRaisesInvokedAndAPressAloneDoesNot()
        {
            using (var demo = new DemoForm().Register())
            {
                string invoked = $"UiaRaiseAutomationEvent: event {UIA.UIA.Invoke_InvokedEventId}\n";
                MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                // A right-button press sent to OnMouseDown alone raises nothing.
                Assert.Equal("", Uia.Events(() => onMouseDown.Invoke(demo.Button, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) })));
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Equal(invoked, Uia.Events(() =>
                {
                    // The two window messages pass through the button's WndProc and raise Invoked
                    // exactly once.
                    foreach (int msg in new[] { 0x201, 0x202 })
                        wndProc.Invoke(demo.Button, new object[] { Message.Create(demo.Button.Handle, msg, (IntPtr)1, (IntPtr)0x50005) });
                }));
                // PerformClick raises the same single Invoked event.
                Assert.Equal(invoked, Uia.Events(() => demo.Button.PerformClick()));
            }
        }

        [Fact]
        public void FindItemByPropertyFindsInSequenceAndByAutomationId()
        {
            using (var demo = new DemoForm().Register())
            {
                var button = ElementProxy.StaticWrap(demo.Of(demo.Button));
                var text = ElementProxy.StaticWrap(demo.Of(demo.TextBox));
                // The search runs on the form accessible; a null startAfter starts from its first
                // child.
                Func<object, int, object, object> find = (startAfter, id, value) => Uia.Call(demo.Accessible, "FindItemByProperty", startAfter, id, value);

                // Property id 0 with a null value matches any child, so each call returns the
                // child after startAfter: the button, then the text box, then null past the end.
                Assert.Same(button, find(null, 0, null));
                Assert.Same(text, find(button, 0, null));
                Assert.Null(find(text, 0, null));

                // By AutomationId only an equal id matches, and an unknown name gives null.
                Assert.Same(text, find(null, UIA.UIA.AutomationIdPropertyId, "Form_MainForm_Demo.TextBox_NameBox"));
                Assert.Null(find(null, UIA.UIA.AutomationIdPropertyId, "Form_MainForm_Demo.Button_Missing"));

                var late = new Button { Name = "LateButton", Top = 90 };
                demo.Form.Controls.Add(late);
                // A button added after Register is found by its id and has its own accessible, so
                // the tree follows controls added later.
                object found = find(null, UIA.UIA.AutomationIdPropertyId, "Form_MainForm_Demo.Button_LateButton");
                Assert.Same(ElementProxy.StaticWrap(demo.Of(late)), found);
            }
        }

        [Fact]
        public void TheRawCallsReachUiaCoreAndUser32()
        {
            using (var demo = new DemoForm())
            {
                Func<string, object[], object> core = (name, args) => typeof(UiaCoreProviderApi).GetMethod(name).Invoke(null, args);

                // The demo form here is not registered, and UiaHostProviderFromHwnd returns null
                // for its handle.
                Assert.True(UiaCoreProviderApi.UiaClientsAreListening());
                Assert.Null(core("UiaHostProviderFromHwnd", new object[] { demo.Form.Handle }));
                Assert.Equal(IntPtr.Zero, User32Api.GetParent(demo.Button.Handle));
                // Each raw call prints one line: the property id with its new value, the structure
                // change type by name with the runtime id, and NotifyWinEvent with the handle from
                // the HandleRef rather than the button's real handle.
                string events = Uia.Events(() =>
                {
                    core("UiaRaiseAutomationPropertyChangedEvent", new object[] { null, 30010, 0, 1 });
                    core("UiaRaiseStructureChangedEvent", new object[] { null, 0, new[] { 42, 7 } });
                    User32Api.NotifyInvokeEvent(new HandleRef(demo.Button, (IntPtr)0x1234));
                });
                Assert.Equal("UiaRaiseAutomationPropertyChangedEvent: property 30010, new value 1\n"
                    + "UiaRaiseStructureChangedEvent: ChildAdded, runtime id 42 7\n"
                    + "NotifyWinEvent: event 0x8013, hwnd 0x1234, object -4, child 0\n", events);
            }
        }
    }
}
