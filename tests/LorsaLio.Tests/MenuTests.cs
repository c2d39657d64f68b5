/*
 * Drives the text box's context menu through its accessible and checks the selection it keeps.
 * Open shows the menu and looks up its accessible by the menu's window handle. ClickItem plays
 * mouse events at an item's centre, and SelectedNames reads the selection back as names. The first
 * test covers clicks, which select only while recording is on; the second calls the selection
 * members directly.
 */
using System.Drawing;
using System.Linq;
using Autodesk.LorsaLio;
using Autodesk.UiaSupport;
using Xunit;

namespace LorsaLio.Tests
{
    public class MenuTests
    {
        private static MenuAccessible Open(DemoForm demo)
        {
            // Showing the menu just below the text box gives its items bounds and item
            // accessibles.
            demo.Menu.Show(demo.TextBox, new Point(0, demo.TextBox.Height));
            return (MenuAccessible)demo.Of(demo.Menu);
        }

        private static void ClickItem(DemoForm demo, int index)
        {
            // Aims at the item's centre: bounds at (2, 4) sized 60 by 20 give the point (32, 14).
            Rectangle bounds = demo.Menu.Items[index].Bounds;
            Uia.Click(demo.Menu, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

        /// <summary>
        /// GetSelection returns the selected providers as an object array, and each one is named
        /// through GetPropertyValue.
        /// </summary>
        private static object[] SelectedNames(MenuAccessible menu) => ((object[])menu.GetSelection()).Select(Uia.Name).ToArray();

        [Fact]
        public void WhileRecordingTheMenuRecordsItsPositionAndAClickSelectsOnlyThatItem()
        {
            using (var demo = new DemoForm().Register())
            {
                MenuAccessible menu = null;
                // The flag is static and shared by every test, so the finally below turns it off
                // whatever fails.
                UIASupport.IsUIARecordingEnabled = true;
                try
                {
                    // Opening the menu while recording gives one value-changed event whose value
                    // is two whole numbers, possibly negative, followed by MouseButtonClick.
                    Assert.Matches(@"^UiaRaiseAutomationPropertyChangedEvent: property 30045, new value ""-?\d+,-?\d+\.MouseButtonClick""\n$",
                        Uia.Events(() => menu = Open(demo)));
                    // A click on the first item gives exactly one ElementSelected event and
                    // nothing else.
                    Assert.Equal($"UiaRaiseAutomationEvent: event {UIA.UIA.SelectionItem_ElementSelectedEventId}\n", Uia.Events(() => ClickItem(demo, 0)));
                    Assert.Equal(new object[] { "Copy" }, SelectedNames(menu));

                    Open(demo);
                    ClickItem(demo, 1);
                    // The menu takes one item at a time, so a click on Paste replaces Copy.
                    // IsSelected reports 0 or 1, not a bool.
                    Assert.Equal(new object[] { "Paste" }, SelectedNames(menu));
                    Assert.Equal(new[] { 0, 1 }, menu.Children.Cast<SelectionItemAccessible>().Select(item => item.IsSelected));
                }
                finally
                {
                    UIASupport.IsUIARecordingEnabled = false;
                }

                // With recording off, the same click prints nothing and leaves the selection as it
                // was.
                Assert.Equal("", Uia.Events(() => { Open(demo); ClickItem(demo, 0); }));
                Assert.Equal(new object[] { "Paste" }, SelectedNames(menu));
            }
        }

        [Fact]
        public void TheSelectionPatternAddsAndRemovesItems()
        {
            using (var demo = new DemoForm().Register())
            {
                MenuAccessible menu = Open(demo);
                var copy = (SelectionItemAccessible)menu.Children[0];
                var paste = (SelectionItemAccessible)menu.Children[1];
                // The menu and its item each return themselves as the pattern object for these
                // ids.
                Assert.Same(menu, menu.GetPattern(10001));
                Assert.Same(copy, copy.GetPattern(10010));
                // The container comes back as the menu's wrapper, the same instance that
                // StaticWrap gives.
                Assert.Same(ElementProxy.StaticWrap(menu), Uia.Call(copy, "get_SelectionContainer"));

                Assert.Empty(menu.GetSelection());
                Assert.Equal(0, menu.CanSelectMultiple);
                // A fresh menu has nothing selected, allows one item at a time and requires a
                // selection, each reported as 0 or 1.
                Assert.Equal(1, menu.IsSelectionRequired);

                copy.AddToSelection();
                // Adding an item that is already selected does not add it twice.
                copy.AddToSelection();
                Assert.Equal(new object[] { "Copy" }, SelectedNames(menu));
                copy.RemoveFromSelection();
                Assert.Empty(menu.GetSelection());

                // With multiple selection on, OnSelected adds to the selection instead of
                // replacing it and raises AddedToSelection for each item.
                menu.CanMutipleSelection = true;
                Assert.Equal(1, menu.CanSelectMultiple);
                string events = Uia.Events(() =>
                {
                    copy.OnSelected(demo.Menu, null);
                    paste.OnSelected(demo.Menu, null);
                });
                Assert.Equal(new object[] { "Copy", "Paste" }, SelectedNames(menu));
                Assert.Equal(new[] { 1, 1 }, new[] { copy.IsSelected, paste.IsSelected });
                string added = $"UiaRaiseAutomationEvent: event {UIA.UIA.SelectionItem_ElementAddedToSelectionEventId}\n";
                Assert.Equal(added + added, events);

                var container = new SelectionAccessible(demo.Form, null);
                var ok = new SelectionItemAccessible(demo.Button, container);
                // Events is used only to swallow what OnSelected prints. Select on another item in
                // the same container must then clear ok.
                Uia.Events(() => ok.OnSelected(demo.Button, null));
                new SelectionItemAccessible(demo.TextBox, container).Select();
                Assert.Equal(0, ok.IsSelected);
            }
        }
    }
}
