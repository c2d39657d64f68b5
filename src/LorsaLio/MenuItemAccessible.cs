/*
 * Accessible for a single ToolStripItem held as VirtualItem rather than as a Control. Its name and
 * control id come from the item's text, its class name from the item's runtime type, and its
 * control type is fixed to the MenuItem mapping.
 */
using System.Windows.Forms;

namespace Autodesk.LorsaLio
{
    public class MenuItemAccessible : 
    SelectionItemAccessible
    {

        public MenuItemAccessible(Control owner, UiaAccessibleObjectBase parent) :
            base(owner, parent)
        {

        }

        /// <summary>
        /// Replaces the base Select, which calls Owner.Select(), with a PerformClick on the item
        /// that runs inside an action passed to UiaObjectAccessor.InvokeAsync.
        /// </summary>
        public override void Select()
        {
            System.Action action = () =>
            {
                ToolStripItem item = VirtualItem as ToolStripItem;
                if (item != null)
                {
                    item.PerformClick();
                }
            };

            UiaObjectAccessor.InvokeAsync(action);
        }

        protected override int GetControlTypeCore()
        {
            return AccessibleRoleControlTypeMap.GetControlType(AccessibleRole.MenuItem);
        }
        
        protected override string GetNameCore()
        {
            if(VirtualItem != null)
            {   
                ToolStripItem item = VirtualItem as ToolStripItem;
                if(item!= null)
                {
                    return item.Text;
                }
            }
            return string.Empty;
        }

        protected override string GetClassNameCore()
        {
            if(VirtualItem != null)
            {
                return VirtualItem.GetType().Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Item text such as "Open" becomes the id, but blank or whitespace text falls back to the
        /// base id.
        /// </summary>
        protected override string GetControlId()
        {
            ToolStripItem item = VirtualItem as ToolStripItem;
            if (item != null)
            {
                if(!string.IsNullOrWhiteSpace(item.Text))
                {
                    return item.Text;
                }
            }
            return base.GetControlId();
            
        }
    }
}
