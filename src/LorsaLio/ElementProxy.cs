/*
 * Wraps a UiaAccessibleObjectBase as a UI Automation element provider so UIA clients can read its
 * properties, patterns and screen bounds and walk its tree. Each query is answered by reading the
 * wrapped object, its Owner control or its Parent and Children lists. StaticWrap is the way to
 * obtain a proxy: it caches one proxy per accessible object through a weak reference, and every
 * navigation result goes through it, so repeated lookups of a live object return the same proxy.
 */
using System;
using System.Windows;

namespace Autodesk.LorsaLio
{
    /// <summary>
    /// Implementation of UIA element provider wrapping an accessible object.
    /// </summary>
    public sealed class ElementProxy :
            UIA.IRawElementProviderSimple,
            UIA.IRawElementProviderFragment
    {
        public ElementProxy(UiaAccessibleObjectBase accessibleObject)
        {
            this.UiaAccessibleObject = accessibleObject;
        }

        internal UiaAccessibleObjectBase UiaAccessibleObject { get; set; }

        /// <summary>
        /// Reuses the proxy held in the object's weak reference while it is still alive; once it
        /// has been collected, or none was stored, a new proxy is created and stored. The weak
        /// reference lets the proxy be collected without being kept alive by the accessible object.
        /// </summary>
        public static ElementProxy StaticWrap(UiaAccessibleObjectBase accessibleObject)
        {
            ElementProxy elementProxy = null;
            if (accessibleObject == null)
                throw new ArgumentNullException("accessibleObject");

            if (accessibleObject.ElementProxyWeakReference != null)
                elementProxy = accessibleObject.ElementProxyWeakReference.Target as ElementProxy;

            if (elementProxy == null)
            {
                elementProxy = new ElementProxy(accessibleObject);
                accessibleObject.ElementProxyWeakReference = new WeakReference(elementProxy);
            }

            return elementProxy;
        }

        #region IRawElementProviderSimple
        object UIA.IRawElementProviderSimple.GetPatternProvider(int patternId)
        {
            return UiaAccessibleObject.GetPattern(patternId);
        }

        /// <summary>
        /// Maps UIA property ids to members of the wrapped object, and any id not listed here
        /// yields null.
        /// </summary>
        object UIA.IRawElementProviderSimple.GetPropertyValue(int propertyId)
        {
            switch (propertyId)
            {
                case UIA.UIA.AutomationIdPropertyId:
                    return UiaAccessibleObject.AutomationId;
                case 30012: // ClassName
                    return UiaAccessibleObject.ClassName;
                case 30005: // Name
                    return UiaAccessibleObject.Name;
                case 30003: // ControlType
                    return UiaAccessibleObject.ControlType;
                case 30008: // HasKeyboardFocus
                    return UiaAccessibleObject.HasKeyboardFocus;
                case 30010: // IsEnabled
                    return UiaAccessibleObject.IsEnabled;
                case 30024:
                    return UiaAccessibleObject.FrameworkId;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Declares a server-side provider and asks UIA to apply COM threading rules when calling
        /// it.
        /// </summary>
        UIA.ProviderOptions UIA.IRawElementProviderSimple.ProviderOptions { get { return UIA.ProviderOptions.ProviderOptions_ServerSideProvider | UIA.ProviderOptions.ProviderOptions_UseComThreading; } }
        /// <summary>
        /// With an owner control, the host provider comes from the control's window handle; without
        /// one, the proxy returns itself.
        /// </summary>
        UIA.IRawElementProviderSimple UIA.IRawElementProviderSimple.HostRawElementProvider
        {
            get
            {
                if (UiaAccessibleObject.Owner != null)
                {
                    return UiaCoreProviderApi.UiaHostProviderFromHwnd(UiaAccessibleObject.Owner.Handle);
                }
                return this;
            }
        }
        #endregion

        #region IRawElementProviderFragment
        /// <summary>
        /// Siblings are found by the wrapped object's position in its parent's Children list. For
        /// example, with children [A, B, C], B sits at index 1, so NextSibling gives C and
        /// PreviousSibling gives A. For C, the next-sibling test 2 &lt; 2 fails and null is
        /// returned. An object missing from the list gets index -1 and has no siblings.
        /// </summary>
        public UIA.IRawElementProviderFragment Navigate(UIA.NavigateDirection direction)
        {
            switch (direction)
            {
                case UIA.NavigateDirection.NavigateDirection_Parent:
                    if (UiaAccessibleObject.Parent != null)
                        return StaticWrap(UiaAccessibleObject.Parent);
                    break;

                case UIA.NavigateDirection.NavigateDirection_NextSibling:
                    if (UiaAccessibleObject.Parent != null)
                    {
                        int currentIndex = UiaAccessibleObject.Parent.Children.IndexOf(UiaAccessibleObject);
                        if (-1 < currentIndex && currentIndex < UiaAccessibleObject.Parent.Children.Count - 1)
                        {
                            return StaticWrap(UiaAccessibleObject.Parent.Children[currentIndex + 1]);
                        }
                    }
                    break;

                case UIA.NavigateDirection.NavigateDirection_PreviousSibling:
                    if (UiaAccessibleObject.Parent != null)
                    {
                        int currentIndex = UiaAccessibleObject.Parent.Children.IndexOf(UiaAccessibleObject);
                        if (0 < currentIndex && currentIndex < UiaAccessibleObject.Parent.Children.Count)
                        {
                            return StaticWrap(UiaAccessibleObject.Parent.Children[currentIndex - 1]);
                        }
                    }
                    break;

                case UIA.NavigateDirection.NavigateDirection_FirstChild:
                    if (UiaAccessibleObject.Children != null && UiaAccessibleObject.Children.Count > 0)
                        return StaticWrap(UiaAccessibleObject.Children[0]);
                    break;

                case UIA.NavigateDirection.NavigateDirection_LastChild:
                    if (UiaAccessibleObject.Children != null && UiaAccessibleObject.Children.Count > 0)
                        return StaticWrap(UiaAccessibleObject.Children[UiaAccessibleObject.Children.Count - 1]);
                    break;
            }
            return null;
        }
        public Array GetRuntimeId()
        {
            return null;
        }
        /// <summary>
        /// With no owner control, GetRect reports left and top of -1 and a size of zero.
        /// </summary>
        public UIA.UiaRect BoundingRectangle { get { return UiaAccessibleObject.GetRect(); } }
        public Array GetEmbeddedFragmentRoots()
        {
            return null;
        }
        /// <summary>
        /// Focus goes to the whole owner control, and nothing happens when there is no owner.
        /// </summary>
        public void SetFocus()
        {
            if (UiaAccessibleObject.Owner != null)
                UiaAccessibleObject.Owner.Focus();
        }
        public UIA.IRawElementProviderFragmentRoot FragmentRoot
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
