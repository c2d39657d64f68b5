/*
 * Translates a Windows Forms AccessibleRole into an integer control type id through a fixed lookup
 * table, which MenuItemAccessible uses to report its control type. The table is a static
 * dictionary built once when the class is first used, and no shown code writes to it afterwards.
 * Many roles share one value, so the mapping cannot be reversed into a unique role.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.LorsaLio
{
    public static class AccessibleRoleControlTypeMap
    {
        /// <summary>
        /// Keys are AccessibleRole values and the integers are handed back unchanged. Distinct
        /// roles may share an id: ButtonMenu and MenuItem both give 50011, ColumnHeader and
        /// RowHeader both give 50034, and Application and Window both give 50032.
        /// </summary>
        private static readonly Dictionary<AccessibleRole, int> s_map = new Dictionary<AccessibleRole, int>
        {
            {AccessibleRole.Alert, 50033},
            {AccessibleRole.Animation, 50033},
            {AccessibleRole.Application, 50032},
            {AccessibleRole.Border, 50033},
            {AccessibleRole.ButtonDropDown, 50031},
            {AccessibleRole.ButtonDropDownGrid, 50000},
            {AccessibleRole.ButtonMenu, 50011},
            {AccessibleRole.Caret, 50033},
            {AccessibleRole.Cell, 50029},
            {AccessibleRole.Character, 50033},
            {AccessibleRole.Chart, 50033},
            {AccessibleRole.CheckButton, 50002},
            {AccessibleRole.Client, 50033},
            {AccessibleRole.Clock, 50000},
            {AccessibleRole.Column, 50033},
            {AccessibleRole.ColumnHeader, 50034},
            {AccessibleRole.ComboBox, 50003},
            {AccessibleRole.Cursor, 50033},
            {AccessibleRole.Default, 50033},
            {AccessibleRole.Diagram, 50033},
            {AccessibleRole.Dial, 50033},
            {AccessibleRole.Dialog, 50033},
            {AccessibleRole.Document, 50030},
            {AccessibleRole.DropList, 50033},
            {AccessibleRole.Equation, 50033},
            {AccessibleRole.Graphic, 50006},
            {AccessibleRole.Grip, 50027},
            {AccessibleRole.Grouping, 50026},
            {AccessibleRole.HelpBalloon, 50033},
            {AccessibleRole.HotkeyField, 50033},
            {AccessibleRole.Indicator, 50027},
            {AccessibleRole.IpAddress, 50033},
            {AccessibleRole.Link, 50005},
            {AccessibleRole.List, 50008},
            {AccessibleRole.ListItem, 50007},
            {AccessibleRole.MenuBar, 50010},
            {AccessibleRole.MenuItem, 50011},
            {AccessibleRole.MenuPopup, 50009},
            {AccessibleRole.None, 50033},
            {AccessibleRole.Outline, 50023},
            {AccessibleRole.OutlineButton, 50033},
            {AccessibleRole.OutlineItem, 50024},
            {AccessibleRole.PageTab, 50019},
            {AccessibleRole.PageTabList, 50018},
            {AccessibleRole.Pane, 50033},
            {AccessibleRole.ProgressBar, 50012},
            {AccessibleRole.PropertyPage, 50033},
            {AccessibleRole.PushButton, 50000},
            {AccessibleRole.RadioButton, 50013},
            {AccessibleRole.Row, 50033},
            {AccessibleRole.RowHeader, 50034},
            {AccessibleRole.ScrollBar, 50014},
            {AccessibleRole.Separator, 50038},
            {AccessibleRole.Slider, 50015},
            {AccessibleRole.Sound, 50033},
            {AccessibleRole.SpinButton, 50016},
            {AccessibleRole.SplitButton, 50031},
            {AccessibleRole.StaticText, 50020},
            {AccessibleRole.StatusBar, 50017},
            {AccessibleRole.Table, 50036},
            {AccessibleRole.Text, 50004},
            {AccessibleRole.TitleBar, 50037},
            {AccessibleRole.ToolBar, 50021},
            {AccessibleRole.ToolTip, 50022},
            {AccessibleRole.WhiteSpace, 50033},
            {AccessibleRole.Window, 50032}
        };

        /// <summary>
        /// This is a plain indexer lookup with no fallback. GetControlType(AccessibleRole.MenuItem)
        /// returns 50011, while a role value absent from s_map, such as an arbitrary integer cast
        /// to AccessibleRole, makes the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static int GetControlType(AccessibleRole role)
        {
            return s_map[role];
        }
    }
}
