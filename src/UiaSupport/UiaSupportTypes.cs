using System;

namespace Autodesk.UiaSupport
{
    public enum UIASelectionMode
    {
        Add,
        Remove,
        Select
    }

    /// <summary>
    /// Marks the types that serve UIA recording and replaying.
    /// </summary>
    public sealed class UIAAttribute : Attribute
    {
    }

    [UIAAttribute]
    public enum VirtualKeyShort : short
    {
        LBUTTON = 0x01,
        SHIFT = 0x10,
        CONTROL = 0x11,
        MENU = 0x12,
        LWIN = 0x5B
    }
}
