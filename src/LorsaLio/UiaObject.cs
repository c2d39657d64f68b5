using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.LorsaLio
{
    /// <summary>
    /// Base for accessible objects that map a WinForms control to a UIA element. The objects form a
    /// parent/child tree, and ElementProxy navigates through it.
    /// </summary>
    public class UiaAccessibleObjectBase
    {
        private string _automationId;
        private WeakReference _elementProxyWeakReference;

        internal IntPtr OwnerHandle { get; set; } = IntPtr.Zero;

        /// <summary>
        /// UiaAccessibleObject
        /// </summary>
        /// <param name="ownerControl">owner control</param>
        public UiaAccessibleObjectBase(Control ownerControl)
        {
            Initialize(ownerControl);
        }

        /// <summary>
        /// UiaAccessibleObject
        /// </summary>
        /// <param name="ownerControl">owner control</param>
        /// <param name="parent">parent accessible object</param>
        public UiaAccessibleObjectBase(Control ownerControl, UiaAccessibleObjectBase parent)
        {
            Initialize(ownerControl, parent);
        }

        /// <summary>
        /// initialize the accessible object
        /// </summary>
        /// <param name="owner">owner control</param>
        /// <param name="parent">parent accessible object</param>
        void Initialize(Control owner, UiaAccessibleObjectBase parent = null)
        {
            if (owner != null)
            {
                Owner = owner;
                // Reading Handle creates the control's window handle if it has none yet. The value
                // is cached so Detach can still use it during teardown.
                OwnerHandle = owner.Handle;
                // Disposing the owner unlinks this object from its parent and tears down its
                // subtree.
                Owner.Disposed += RemoveAccessible;
            }

            if (parent != null)
            {
                Parent = parent;
                // Registering with the parent makes this object reachable by sibling and child
                // navigation. The order in which objects are constructed sets the child index.
                Parent.AddChild(this);
            }
        }

        /// <summary>
        /// owner control
        /// </summary>
        public Control Owner { get; private set; }

        /// <summary>
        /// parent accessible object
        /// </summary>
        public UiaAccessibleObjectBase Parent { get; private set; }

        /// <summary>
        /// children accessible object
        /// </summary>
        public List<UiaAccessibleObjectBase> Children { get; private set; }

        private object _virtualItem;

        /// <summary>
        /// The virtual item in data source which mapping to current UIA element.
        /// </summary>
        public virtual object VirtualItem
        {
            get { return _virtualItem; }
            // Write-once: after a non-null value is set, later assignments are ignored. Assigning
            // null leaves the value unset.
            set { if (_virtualItem == null) _virtualItem = value; }
        }

        /// <summary>
        /// child count
        /// </summary>
        public int ChildrenCount
        {
            get
            {
                if (Children == null) return 0;
                return Children.Count;
            }
        }

        /// <summary>
        /// Keep a weak ref here so it won't interfere with 
        /// GC cleanup of UIA related resources.
        /// </summary>
        internal WeakReference ElementProxyWeakReference
        {
            get
            {
                return _elementProxyWeakReference;
            }
            set
            {
                // Only a reference that currently points to an ElementProxy is stored. Any other
                // reference is ignored, and the previous value is kept.
                if (value.Target is ElementProxy)
                    _elementProxyWeakReference = value;
            }
        }

        /// <summary>
        /// AutomationId
        /// </summary>
        public string AutomationId
        {
            get
            {
                // Cached after the first non-empty result. An empty id is recomputed on every
                // read.
                if (string.IsNullOrEmpty(_automationId))
                {
                    _automationId = GetAutomationIdCore();
                }
                return _automationId;
            }
        }

        /// <summary>
        /// ClassName
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetClassNameCore();
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return GetNameCore();
            }
        }

        /// <summary>
        /// ControlType
        /// </summary>
        public object ControlType
        {
            get
            {
                return GetControlTypeCore();
            }
        }

        /// <summary>
        /// HasKeyboardFocus
        /// </summary>
        public bool HasKeyboardFocus
        {
            get
            {
                return Owner != null && Owner.Focused;
            }
        }

        /// <summary>
        /// IsEnabled
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return IsEnableCore();
            }
        }

        /// <summary>
        /// FrameworkId
        /// </summary>
        public string FrameworkId
        {
            get
            {
                return @"WinForm";
            }
        }

        /// <summary>
        /// get pattern element by patternId.
        /// </summary>
        /// <param name="patternId">pattern Id</param>
        /// <returns>pattern object</returns>
        public virtual object GetPattern(int patternId)
        {
            return null;
        }

        /// <summary>
        /// get rect on screen of owener control.
        /// </summary>
        public virtual UIA.UiaRect GetRect()
        {
            if (Owner == null)
                return new UIA.UiaRect { left = -1, top = -1, width = 0, height = 0 };

            // get rect from Owner control on screen
            Point screenPoint = Owner.PointToScreen(new Point(0, 0));
            // A control whose client origin maps to screen point (100, 200) and whose size is 80
            // by 30 gives left 100, top 200, width 80, height 30.
            return new UIA.UiaRect { left = screenPoint.X, top = screenPoint.Y, width = Owner.Width, height = Owner.Height };
        }

        /// <summary>
        /// add child accessible object
        /// </summary>
        /// <param name="child">child accessible object</param>
        public void AddChild(UiaAccessibleObjectBase child)
        {
            if (Children == null) Children = new List<UiaAccessibleObjectBase>();

            Children.Add(child);
        }

        /// <summary>
        /// core method of get whether will enabled
        /// </summary>
        protected virtual bool IsEnableCore()
        {
            // Objects without an owner control report themselves as enabled.
            return Owner == null || Owner.Enabled;
        }

        /// <summary>
        /// core method of get automation id
        /// </summary>
        protected virtual string GetAutomationIdCore()
        {
            string autoId = GetControlId();
            if (Parent != null)
                autoId = string.Format(Consts.Automation_DotPrefix_0_1, Parent.AutomationId, autoId);
            return autoId;
        }

        /// <summary>
        /// core method of get control type
        /// </summary>
        protected virtual int GetControlTypeCore()
        {
            var role = AccessibleRole.Default;
            if (Owner != null)
            {
                role = Owner.AccessibleRole;
                // An explicit AccessibleRole set on the control takes precedence. Default falls
                // back to the role of the control's accessibility object.
                if (role == AccessibleRole.Default && Owner.AccessibilityObject != null)
                {
                    role = Owner.AccessibilityObject.Role;
                }
            }
            return AccessibleRoleControlTypeMap.GetControlType(role);
        }

        /// <summary>
        /// core method of get class name
        /// </summary>
        protected virtual string GetClassNameCore()
        {
            if (Owner != null) return Owner.GetType().ToString();
            return string.Empty;
        }

        /// <summary>
        /// core method of get name
        /// </summary>
        protected virtual string GetNameCore()
        {
            // AccessibleName is used when set, and a null value falls back to the control's Name.
            if (Owner != null) return Owner.AccessibleName ?? Owner.Name;
            return string.Empty;
        }

        /// <summary>
        /// Get control id by default way.
        /// </summary>
        protected virtual string GetControlId()
        {
            string autoId = string.Empty;

            if (Owner != null)
            {
                string typeName = Owner.GetType().Name;
                string ctrlName = Owner.Name;

                // fix situation of control name is empty.
                if (string.IsNullOrEmpty(ctrlName) && Parent != null && Parent.ChildrenCount != 0)
                {
                    // An unnamed control is identified by its position among the parent's
                    // children. The position is -1 if this object is not in the parent's list.
                    int ctrlPos = Parent.Children.IndexOf(this);
                    autoId = string.Format(Consts.Automation_Prefix_0_1, typeName, ctrlPos);
                }
                else if (ctrlName.StartsWith(typeName))
                {
                    // A name that already begins with the type name is used as it is, so the type
                    // prefix is not repeated. For example, "ButtonOk" on a Button stays
                    // "ButtonOk".
                    autoId = ctrlName;
                }
                else
                {
                    autoId = string.Format(Consts.Automation_Prefix_0_1, typeName, ctrlName);
                }
            }
            return autoId;
        }

        /// <summary>
        /// RemoveAccessible
        /// </summary>
        protected virtual void RemoveAccessible(object sender, EventArgs e)
        {
            if (Parent != null)
            {
                // The parent's list may already be null after its own teardown.
                Parent.Children?.Remove(this);
            }

            _DeepClearChildren(this);
        }

        /// <summary>
        /// _DeepClearChildren
        /// </summary>
        /// <param name="accessible">UiaAccessibleObjectBase object</param>
        private void _DeepClearChildren(UiaAccessibleObjectBase accessible)
        {
            if (accessible == null) return;

            // Detach uses the handle cached at initialization, since the owner control is being
            // disposed at this point.
            if (accessible.Owner != null)
                UiaObjectAccessor.Detach(accessible.OwnerHandle);

             if (accessible.Children == null) return;

            // The subtree is cleared depth-first, and then the list is cleared and nulled, so
            // ChildrenCount reads 0 afterwards.
            foreach (UiaAccessibleObjectBase childObject in accessible.Children)
            {
                _DeepClearChildren(childObject);
            }
            accessible.Children.Clear();
            accessible.Children = null;
        }

        /// <summary>
        /// ProviderFromAccessibleObject
        /// </summary>
        /// <param name="accessibleObjectBase">UiaAccessibleObjectBase</param>
        /// <returns>element proxy</returns>
        protected internal UIA.IRawElementProviderSimple ProviderFromAccessibleObject(UiaAccessibleObjectBase accessibleObjectBase)
        {
            return ElementProxy.StaticWrap(accessibleObjectBase);
        }

        /// <summary>
        /// RaiseAutomationEvent
        /// </summary>
        /// <param name="eventId">automation event id</param>
        public void RaiseAutomationEvent(int eventId)
        {
            // Skips building the proxy and making the native call when no UIA client is listening.
            if (UiaCoreProviderApi.UiaClientsAreListening() == true)
                UiaCoreProviderApi.UiaRaiseAutomationEvent(ProviderFromAccessibleObject(this), eventId);
        }

        /// <summary>
        /// RaiseAutomationPropertyChangedEvent.
        /// </summary>
        /// <param name="property">automation property.</param>
        /// <param name="oldValue">old value.</param>
        /// <param name="newValue">new value.</param>
        public void RaiseAutomationPropertyChangedEvent(int property, Object oldValue, Object newValue)
        {
            // Same listener check as for automation events.
            if (UiaCoreProviderApi.UiaClientsAreListening() == true)
                UiaCoreProviderApi.UiaRaiseAutomationPropertyChangedEvent(ProviderFromAccessibleObject(this), property, oldValue, newValue);
        }
    }
}
