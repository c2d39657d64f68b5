using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;

namespace Autodesk.LorsaLio.Uia
{
    internal class UiaAccessibleProvider : IUiaAccessibleProvider
    {
        /// <summary>
        /// Each role appears once. Because the sequence is built with yield, it is rebuilt on every
        /// enumeration.
        /// </summary>
        public IEnumerable<(AccessibleRole, Type)> GetRoleToTypeMap()
        {
            yield return (AccessibleRole.PushButton, typeof(ButtonAccessible));
            yield return (AccessibleRole.Text, typeof(TextAccessible));
            yield return (AccessibleRole.Window, typeof(FormAccessible));
            yield return (AccessibleRole.MenuPopup, typeof(MenuAccessible));
            yield return (AccessibleRole.MenuItem, typeof(MenuItemAccessible));

        }

        /// <summary>
        /// No type-name mappings are supplied; callers get an empty sequence rather than null.
        /// </summary>
        public IEnumerable<(string, AccessibleRole)> GetTypeToRoleMap() => Enumerable.Empty<(string, AccessibleRole)>();
    }
}
