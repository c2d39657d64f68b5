/*
 * Implements the UIA selection container on top of item lookup. SelectedItems holds the currently
 * selected SelectionItemAccessible objects and is created on first write. CanMutipleSelection
 * decides whether a new selection appends to the list or replaces its first entry, and
 * GetSelection wraps the list for UIA. SelectionItemAccessible calls back into OnSelectionChanged,
 * AddSelectedItem and RemoveSelectedItem as its own state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using LorsaLio.Uia;

namespace Autodesk.LorsaLio
{
    /// <summary>
    /// This class is responsible for processing the selected accessibles. With Multiple Selection and non Multiple Selecton.
    /// </summary>
    public class SelectionAccessible :
        ItemContainerAccessible,
        UIA.ISelectionProvider
    {
       
        public SelectionAccessible(System.Windows.Forms.Control owner, UiaAccessibleObjectBase parent) :
            base(owner, parent)
        {
        }

        /// <summary>
        /// Answers with itself for pattern id 10001; other ids go to ItemContainerAccessible.
        /// </summary>
        public override object GetPattern(int patternId)
        {
            if (patternId == 10001)
            {
                return this;
            }

            return base.GetPattern(patternId);
        }

        /// <summary>
        /// The SelectionAccessible must be marked and be implemented the Multiple Selection
        /// </summary>
        public bool CanMutipleSelection { get; set; }

        /// <summary>
        /// if the selectaion changed, this method should judge if there's only one selection
        /// </summary>
        /// <param name="selectItem"></param>
        public void OnSelectionChanged(SelectionItemAccessible selectItem)
        {
            if (SelectedItems == null)
            {
                SelectedItems = new List<SelectionItemAccessible>();
            }

            // With single selection and [A] selected, selecting B yields [B]. With multiple
            // selection it yields [A, B], and selecting A again appends a duplicate because this
            // path makes no Contains check.
            if (CanMutipleSelection == true || SelectedItems.Count ==0)
            {
                SelectedItems.Add(selectItem);
                return;
            }

            SelectedItems[0] = selectItem;
        }

        public void RemoveSelection(SelectionItemAccessible selectItem)
        {
            SelectedItems.Remove(selectItem);
        }

        public void AddSelectedItem(SelectionItemAccessible selectItem)
        {
            if (SelectedItems == null)
            {
                SelectedItems = new List<SelectionItemAccessible>();
            }

            // Unlike OnSelectionChanged, this path keeps the list free of duplicates.
            if (!SelectedItems.Contains(selectItem))
            {
                SelectedItems.Add(selectItem);
            }
        }

        public void RemoveSelectedItem(SelectionItemAccessible selectItem)
        {
            if (SelectedItems == null)
            {
                SelectedItems = new List<SelectionItemAccessible>();
            }

            if (SelectedItems.Contains(selectItem))
            {
                SelectedItems.Remove(selectItem);
            }
        }

        public List<SelectionItemAccessible> SelectedItems { get; private set; }

        /// <summary>
        /// A container that has never had a selection returns an empty ElementProxy array rather
        /// than null. Otherwise each selected item is wrapped in list order.
        /// </summary>
        public System.Array GetSelection()
        {
            if (SelectedItems == null)
            {
                return System.Array.CreateInstance(typeof(ElementProxy), 0);
            }

            System.Array result = System.Array.CreateInstance(typeof(ElementProxy), SelectedItems.Count);
            for (int i = 0; i < result.Length; i++)
            {
                result.SetValue(ElementProxy.StaticWrap(SelectedItems[i]), i);
            }

            return result;
        }

        public int CanSelectMultiple
        {
            get { return CanMutipleSelection ? 1 : 0; }
        }

        /// <summary>
        /// Always reports 1, telling UIA clients that at least one item must stay selected.
        /// </summary>
        public int IsSelectionRequired
        {
            get { return 1; }
        }

        protected virtual void OnUiaSelectedItemChangeEvent(object sender, System.EventArgs e)
        {

        }
    }
}
