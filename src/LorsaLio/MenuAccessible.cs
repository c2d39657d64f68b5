/*
 * Wraps a ToolStripDropDown as a selection container with a value pattern used to record and
 * replay where the menu was opened. Each time the menu opens, its children are rebuilt as
 * MenuItemAccessible objects from the current items. While recording, the menu position relative
 * to the parent control is also published as a value such as "x,y.MouseButtonClick"; SetValue
 * reads such a string back and right-clicks that spot. Clicking an item while recording marks the
 * matching child selected and passes it to OnSelectionChanged.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Forms;
using LorsaLio.Uia;
using Autodesk.UiaSupport;

namespace Autodesk.LorsaLio
{
    public class MenuAccessible :
    SelectionAccessible, 
    UIA.IValueProvider
    {
        public MenuAccessible(Control owner, UiaAccessibleObjectBase parent) :
            base (owner, parent)
        {
            // Events are hooked only when the owner is a ToolStripDropDown; otherwise children are
            // never rebuilt here and clicks are never reported.
            ToolStripDropDown menuControl = Owner as ToolStripDropDown;
            if(menuControl != null)
            {
                menuControl.Opened += _OnUiaMenuOpenedEvent;
                menuControl.ItemClicked += _OnUiaItemClickedEvent;
            }
        }
                
        public int IsReadOnly
        {
            get { return 0; }
        }

        public string Value
        {
            get
            {
                return string.Empty;
            }
        }

        public void SetValue(string val)
        {
            // The last token is the Action type;
            int lastDotIndex = val.LastIndexOf('.');
            // For "12,34.MouseButtonClick", the text before the last dot is "12,34", which splits
            // into ["12", "34"]. The action token after the dot is not read, and the click is
            // always a right click.
            string[] coordinates = val.Substring(0, lastDotIndex).Split(new[] { ',' }, System.StringSplitOptions.None);
            if (coordinates.Length < 2)
            {
                throw new System.ArgumentException("val can't parase to point");
            }

            double x, y;
            // Coordinates are taken as relative to the parent control's screen origin, the same
            // way _OnUiaMenuOpenedEvent produces them. Text that fails to parse leaves this method
            // doing nothing.
            if (double.TryParse(coordinates[0], out x) &&
                double.TryParse(coordinates[1], out y))
            {
                Point pt = Parent.Owner.PointToScreen(new System.Drawing.Point((int)x, (int)y));
                InputHelper.SimulateMouseClick(pt.X, pt.Y, MouseButton.Right, ModifierKeys.None);
            }
        }

        public override object GetPattern(int patternId)
        {
            if (patternId == UIA.UIA.ValuePatternId)
            {
                return this;
            }
            return base.GetPattern(patternId);
        }

        private void _OnUiaMenuOpenedEvent(object sender, EventArgs e)
        {
            // Old item accessibles are dropped before rebuilding, so each opening reflects the
            // items present at that moment.
            if(Children != null)
            {
                Children.Clear();
            }
            
            ToolStripDropDown dd = Owner as ToolStripDropDown;
            if (dd != null)
            {
                foreach (ToolStripItem item in dd.Items)
                {
                    UiaAccessibleFactory.CreateVirtualItemAccessible<MenuItemAccessible>(item, this, System.Windows.Forms.AccessibleRole.MenuItem);
                }
            }

            if (UIASupport.IsUIARecordingEnabled)
            {
                Point parentPoint = Parent.Owner.PointToScreen(new Point(0, 0));
                double x = Owner.Location.X - parentPoint.X;
                double y = Owner.Location.Y - parentPoint.Y;
                RaiseAutomationPropertyChangedEvent(UIA.UIA.ValueValuePropertyId, string.Empty, $"{x},{y}.MouseButtonClick");
            }
        }

        private void _OnUiaItemClickedEvent(object sender, EventArgs e)
        {
            if (!UIASupport.IsUIARecordingEnabled)
            {
                return;
            }

            if (Owner is ToolStripDropDown)
            {
                ToolStripItemClickedEventArgs args = e as ToolStripItemClickedEventArgs;
                if (null != args)
                {
                    foreach (UiaAccessibleObjectBase child in Children)
                    {
                        // Children are matched by an AutomationId that ends with the clicked
                        // item's text, and only the first match is handled.
                        if (child.AutomationId.EndsWith(args.ClickedItem.Text))
                        {
                            MenuItemAccessible item = child as MenuItemAccessible;
                            item.OnSelected(sender, e);
                            OnSelectionChanged(item);
                            break;
                        }
                    }
                }
            }
        }
        
    }
}
