/*
 * Selectable child of a SelectionAccessible. ItemSelected is this item's own flag, while the
 * parent's SelectedItems list records the selection as a whole. OnSelected, Select, AddToSelection
 * and RemoveFromSelection update the two together, and each of them casts Parent to
 * SelectionAccessible.
 */
using Autodesk.UiaSupport;
using System;
using System.Linq;

namespace Autodesk.LorsaLio
{
    public class SelectionItemAccessible : UiaAccessibleObjectBase,
        UIA.ISelectionItemProvider
    {
        public SelectionItemAccessible(System.Windows.Forms.Control owner, UiaAccessibleObjectBase parent) :
            base(owner, parent)
        {
        }

        public override object GetPattern(int patternId)
        {
            if(patternId == 10010)
            {
                return this;
            }

            return base.GetPattern(patternId);
        }

        public bool ItemSelected
        {
            get;
            private set;
        }

        public void OnSelected(object sender, EventArgs e)
        {
            // A second call for an item that is already selected returns at once, so it adds no
            // duplicate entry and raises no second event.
            if (ItemSelected)
            {
                return;
            }

            SelectionAccessible selectionParent = Parent as SelectionAccessible;
            ItemSelected = true;

            if (selectionParent.CanMutipleSelection)
            {
                selectionParent.OnSelectionChanged(this);
                RaiseAutomationEvent(UIA.UIA.SelectionItem_ElementAddedToSelectionEventId);
            }
            else
            {
                // In single selection, the previously selected item's flag is cleared before
                // OnSelectionChanged overwrites slot 0, so only one item keeps ItemSelected true.
                if (selectionParent.SelectedItems != null && selectionParent.SelectedItems.Count > 0)
                {
                    selectionParent.SelectedItems[0].ItemSelected = false;
                }

                selectionParent.OnSelectionChanged(this);
                RaiseAutomationEvent(UIA.UIA.SelectionItem_ElementSelectedEventId);
            }
        }
        
        /// <summary>
        /// Clears every selected flag and the parent's list, then activates the owner through
        /// Control.Select. ItemSelected is not set by this method.
        /// </summary>
        public virtual void Select()
        {
            SelectionAccessible parent = Parent as SelectionAccessible;
            if (parent.SelectedItems != null)
            {
                parent.SelectedItems.ForEach(item => item.ItemSelected = false);
                parent.SelectedItems.Clear();
            }

            this.Owner.Select();
        }

        public int IsSelected
        {
            get
            {
                return ItemSelected ? 1 : 0;
            }
        }
        
        public virtual void AddToSelection()
        {
            (Parent as SelectionAccessible).AddSelectedItem(this);
        }

        public virtual void RemoveFromSelection()
        {
            (Parent as SelectionAccessible).RemoveSelectedItem(this);
        }

        /// <summary>
        /// Reports the parent container, wrapped for UIA.
        /// </summary>
        public UIA.IRawElementProviderSimple SelectionContainer
        {
            get { return ElementProxy.StaticWrap(Parent); }
        }
    }
}
