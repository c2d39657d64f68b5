using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.LorsaLio;
using Autodesk.LorsaLio.Uia;

namespace LorsaLio.Uia
{
    /// <summary>
    /// Creates the accessible object of a control or a virtual item by its role.
    /// </summary>
    public static class UiaAccessibleFactory
    {
        private static readonly IUiaAccessibleProvider s_provider = new UiaAccessibleProvider();

        /// <summary>
        /// Create the accessible of the control under parent and register it by the control's handle.
        /// </summary>
        /// <param name="control">owner control</param>
        /// <param name="parent">parent accessible object</param>
        /// <returns>the accessible object, or null when no type serves the control's role</returns>
        public static UiaAccessibleObjectBase CreateControlAccessible(Control control, UiaAccessibleObjectBase parent)
        {
            string typeName = control.GetType().Name;
            // The type-name map overrides the control's own AccessibleRole, and the first entry
            // for that name wins. A Default role falls back to the role from AccessibilityObject.
            AccessibleRole role = s_provider.GetTypeToRoleMap()
                .Where(map => map.Item1 == typeName)
                .Select(map => (AccessibleRole?)map.Item2)
                .FirstOrDefault() ?? control.AccessibleRole;
            if (role == AccessibleRole.Default)
                role = control.AccessibilityObject.Role;

            // Only types deriving from UiaAccessibleObjectBase qualify, and the first matching map
            // entry is used.
            Type type = _GetAccessibleType(role, typeof(UiaAccessibleObjectBase));
            if (type == null)
                return null;

            // The type needs a (Control, UiaAccessibleObjectBase) constructor. Registration is by
            // owner handle, so a handle already registered keeps its earlier accessible.
            var accessible = (UiaAccessibleObjectBase)Activator.CreateInstance(type, control, parent);
            UiaObjectAccessor.AddAccessible(accessible);
            return accessible;
        }

        /// <summary>
        /// Create the accessible of an item that has no control of its own, such as a menu item.
        /// </summary>
        /// <param name="item">the virtual item</param>
        /// <param name="parent">parent accessible object</param>
        /// <param name="role">the item's role</param>
        /// <returns>the accessible object</returns>
        public static T CreateVirtualItemAccessible<T>(object item, UiaAccessibleObjectBase parent, AccessibleRole role)
            where T : UiaAccessibleObjectBase
        {
            // Falls back to T itself when no mapped type derives from T. The type must accept a
            // null owner and the parent, and the result is not registered in the handle map.
            Type type = _GetAccessibleType(role, typeof(T)) ?? typeof(T);
            var accessible = (T)Activator.CreateInstance(type, null, parent);
            accessible.VirtualItem = item;
            return accessible;
        }

        private static Type _GetAccessibleType(AccessibleRole role, Type baseType)
        {
            return s_provider.GetRoleToTypeMap()
                .Where(map => map.Item1 == role && baseType.IsAssignableFrom(map.Item2))
                .Select(map => map.Item2)
                .FirstOrDefault();
        }
    }
}
