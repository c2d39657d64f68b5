/*
 * Implements UIA item lookup for an accessible that has children. FindItemByProperty delegates to
 * the static SFindItemByProperty, so the same search can run on any UiaAccessibleObjectBase.
 * Property id 0 walks the Children list one sibling at a time. The AutomationId property searches
 * children by id and rebuilds them from the owner control on a miss. Any other property yields
 * null.
 */
using LorsaLio.Uia;

namespace Autodesk.LorsaLio
{
    /// <summary>
    /// Common requriements to process item find
    /// </summary>
    public class ItemContainerAccessible : UiaAccessibleObjectBase,
        UIA.IItemContainerProvider
    {
        public ItemContainerAccessible(System.Windows.Forms.Control owner, UiaAccessibleObjectBase parent) :
            base(owner, parent)
        {

        }


        /// <summary>
        /// Returns itself for pattern id 10019 and leaves every other id to the base class.
        /// </summary>
        public override object GetPattern(int patternId)
        {
            if(patternId == 10019)
            {
                return this;
            }

            return base.GetPattern(patternId);
        }

        /// <summary>
        /// Enable the search by AutamationId requriment. Because the control may be destroyed when a sub control search by property is happening.
        /// Currently support AutomationId search, not very performance required target
        /// </summary>
        /// <param name="pStartAfter"></param>
        /// <param name="propertyId"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public UIA.IRawElementProviderSimple FindItemByProperty(UIA.IRawElementProviderSimple pStartAfter, int propertyId, object Value)
        {
            return SFindItemByProperty(this, pStartAfter, propertyId, Value);
        }

       
        public static UIA.IRawElementProviderSimple SFindItemByProperty(UiaAccessibleObjectBase accessible, UIA.IRawElementProviderSimple pStartAfter, int propertyId, object Value)
        {
            if(propertyId == 0)
            {
                if(pStartAfter == null)
                {
                    if(accessible.ChildrenCount != 0)
                    {
                        return ElementProxy.StaticWrap(accessible.Children[0]);
                    }
                    
                    return null;
                }

                // With children [A, B, C] and pStartAfter compared by reference equal to the
                // wrapper of B, the loop stops at i = 1 and returns C. The loop ends at
                // ChildrenCount - 2, so starting after C, or after an element that matches no
                // wrapper, falls through to null.
                if (accessible.ChildrenCount != 0)
                {
                    for (int i = 0, max = accessible.ChildrenCount -1; i < max; i++)
                    {
                        if(ElementProxy.StaticWrap(accessible.Children[i]) == pStartAfter)
                        {
                            return ElementProxy.StaticWrap(accessible.Children[i+1]);
                        }
                    }
                }
            }

            else if (propertyId == UIA.UIA.AutomationIdPropertyId)
            {
                string automationId = Value as string;
                UIA.IRawElementProviderSimple result = _FindTargetInChildrenById(accessible, automationId);
                // On a miss, the children are regenerated from the owner control and searched once
                // more. An accessible without an owner gets no second attempt.
                if (result == null && accessible.Owner != null)
                {
                    // it seems no one call the UpdateChildren
                    UiaObjectAccessor.CreateChildControlAccessible(accessible.Owner, accessible);
                    result = _FindTargetInChildrenById(accessible, automationId);
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// Linear scan that returns the first child whose AutomationId equals the given string, or
        /// null if none does.
        /// </summary>
        private static UIA.IRawElementProviderSimple _FindTargetInChildrenById(UiaAccessibleObjectBase accessible, string automationId)
        {
            for (int i = 0; i < accessible.ChildrenCount; i++)
            {
                UiaAccessibleObjectBase child = accessible.Children[i];
                if (child.AutomationId == automationId)
                {
                    return ElementProxy.StaticWrap(child);
                }
            }
            return null;
        }
    }


}
