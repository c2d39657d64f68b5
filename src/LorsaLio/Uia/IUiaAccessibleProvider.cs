using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.LorsaLio.Uia
{
    /// <summary>
    /// Supplies mappings between accessibility roles and the types that represent them.
    /// </summary>
    public interface IUiaAccessibleProvider
    {
        IEnumerable<(AccessibleRole, Type)> GetRoleToTypeMap();

        IEnumerable<(string, AccessibleRole)> GetTypeToRoleMap();
    }
}
