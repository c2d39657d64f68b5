using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Autodesk.LorsaLio
{
    static class NativeMethods
    {

        [DllImport("User32", ExactSpelling = true, EntryPoint = "NotifyWinEvent", SetLastError = false)]
        public static extern void NotifyWinEvent(uint winEvent, HandleRef hwnd, int idObject, int idChild);

        [DllImport("user32.dll", EntryPoint ="SetWindowLongPtrW")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
        private static extern IntPtr SetWindowLong32(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

        // 32-bit user32 has no SetWindowLongPtr: there a LONG holds the pointer.
        public static IntPtr SetWindowLongPtr(IntPtr hwnd, int nIndex, IntPtr dwNewLong)
        {
            return IntPtr.Size == 4 ? SetWindowLong32(hwnd, nIndex, dwNewLong) : SetWindowLongPtr64(hwnd, nIndex, dwNewLong);
        }

        [DllImport("user32.dll", EntryPoint = "CallWindowProcW")]
        public static extern IntPtr CallWindowProc(IntPtr WndProc, IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "GetParent")]
        public static extern IntPtr GetParent(IntPtr hwnd);

        /// <summary>
        /// Check if there are any clients listening to UIA events, so that we won't raise them
        /// unnecessarily. WARNING: This is a relatively expensive call, so the caller should
        /// cache its value for high-frequency events.
        /// </summary>
        /// <returns>true if clients are listening, otherwise false.
        /// If listening status can't be determined, we assume there are some clients there.</returns>
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        [DllImport("UIAutomationCore.dll", EntryPoint = "UiaClientsAreListening", CharSet = CharSet.Unicode)]
        public static extern bool RawUiaClientsAreListening();


        [DllImport("UIAutomationCore.dll", EntryPoint = "UiaHostProviderFromHwnd", CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        public static extern int RawUiaHostProviderFromHwnd(IntPtr hwnd, [MarshalAs(UnmanagedType.Interface)] out UIA.IRawElementProviderSimple provider);

        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        [DllImport("UIAutomationCore.dll", EntryPoint = "UiaRaiseAutomationEvent", CharSet = CharSet.Unicode)]
        public static extern int RawUiaRaiseAutomationEvent(UIA.IRawElementProviderSimple provider, int id);

        /// <summary>
        /// Raise a property-changed event by calling UIA directly
        /// </summary>

        [DllImport("UIAutomationCore.dll", EntryPoint = "UiaRaiseAutomationPropertyChangedEvent", CharSet = CharSet.Unicode)]
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        public static extern int RawUiaRaiseAutomationPropertyChangedEvent(UIA.IRawElementProviderSimple provider, int id, [MarshalAs(UnmanagedType.Struct)] object oldValue, [MarshalAs(UnmanagedType.Struct)] object newValue);

        [DllImport("UIAutomationCore.dll", EntryPoint = "UiaRaiseStructureChangedEvent", CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        public static extern int RawUiaRaiseStructureChangedEvent(UIA.IRawElementProviderSimple provider, UIA.StructureChangeType structureChangeType, int[] runtimeId, int runtimeIdLen);

        [DllImport("UIAutomationCore.dll", EntryPoint = "UiaReturnRawElementProvider", CharSet = CharSet.Unicode)]
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr RawUiaReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, UIA.IRawElementProviderSimple el);

    }

    public static class User32Api
    {

        public static readonly int GWLP_WNDPROC = -4;

        //
        // Summary:
        //     The message ID for a window handle (HWND) object request.
        public static readonly int WM_GETOBJECT = 0x003D;

        public static void NotifyInvokeEvent(HandleRef hwnd)
        {
            NativeMethods.NotifyWinEvent(AccessibleEventConstants.EVENT_OBJECT_INVOKED,
                hwnd, ObjectIdentifiers.OBJID_CLIENT, 0);
        }

        public static IntPtr GetParent(IntPtr hwnd)
        {
            return NativeMethods.GetParent(hwnd);
        }

    }


    public static class AccessibleEventConstants
    {
        /// <summary>
        /// range for AccEvent
        /// </summary>
        public const int EVENT_AIA_START = 0xA000;
        public const int EVENT_AIA_END = 0xAFFF;
        /// <summary>
        /// *** EVENT RANGES ***
        /// (Use else clauses +(if != 0) to reduce these still further)
        /// </summary>
        public const int EVENT_MIN = 0x00000001;
        public const int EVENT_MAX = 0x7FFFFFFF;

        public const int EVENT_OBJECT_ACCELERATORCHANGE = 0x8012; // Uses win32 accessibility IDs
        public const int EVENT_OBJECT_CLOAKED = 0x8017;
        public const int EVENT_OBJECT_CONTENTSCROLLED = 0x8015;
        public const int EVENT_OBJECT_CREATE = 0x8000;
        public const int EVENT_OBJECT_DEFACTIONCHANGE = 0x8011;
        public const int EVENT_OBJECT_DESCRIPTIONCHANGE = 0x800D; // Uses win32 accessibility IDs
        public const int EVENT_OBJECT_DESTROY = 0x8001;
        public const int EVENT_OBJECT_DRAGSTART = 0x8021;
        public const int EVENT_OBJECT_DRAGCANCEL = 0x8022;
        public const int EVENT_OBJECT_DRAGCOMPLETE = 0x8023;
        public const int EVENT_OBJECT_DRAGENTER = 0x8024;
        public const int EVENT_OBJECT_DRAGLEAVE = 0x8025;
        public const int EVENT_OBJECT_DRAGDROPPED = 0x8026;
        public const int EVENT_OBJECT_END = 0x80FF;
        public const int EVENT_OBJECT_FOCUS = 0x8005;
        public const int EVENT_OBJECT_HELPCHANGE = 0x8010;
        public const int EVENT_OBJECT_HIDE = 0x8003;
        public const int EVENT_OBJECT_HOSTEDOBJECTSINVALIDATED = 0x8020;
        public const int EVENT_OBJECT_IME_HIDE = 0x8028;
        public const int EVENT_OBJECT_IME_SHOW = 0x8027;
        public const int EVENT_OBJECT_IME_CHANGE = 0x8029;
        public const int EVENT_OBJECT_INVOKED = 0x8013; // Uses win32 accessibility IDs
        public const int EVENT_OBJECT_LIVEREGIONCHANGED = 0x8019;
        public const int EVENT_OBJECT_LOCATIONCHANGE = 0x800B;
        public const int EVENT_OBJECT_NAMECHANGE = 0x800C; // Uses win32 accessibility IDs
        public const int EVENT_OBJECT_PARENTCHANGE = 0x800F;
        public const int EVENT_OBJECT_REORDER = 0x8004; // Uses win32 accessibility IDs
        public const int EVENT_OBJECT_SELECTION = 0x8006;
        public const int EVENT_OBJECT_SELECTIONADD = 0x8007;// Uses win32 accessibility IDs
        public const int EVENT_OBJECT_SELECTIONREMOVE = 0x8008;
        public const int EVENT_OBJECT_SELECTIONWITHIN = 0x8009;
        public const int EVENT_OBJECT_SHOW = 0x8002;
        public const int EVENT_OBJECT_STATECHANGE = 0x800A; // Uses win32 accessibility IDs
        public const int EVENT_OBJECT_TEXTEDIT_CONVERSIONTARGETCHANGED = 0x8030;
        public const int EVENT_OBJECT_TEXTSELECTIONCHANGED = 0x8014;
        public const int EVENT_OBJECT_UNCLOAKED = 0x8018;
        public const int EVENT_OBJECT_VALUECHANGE = 0x800E;
        public const int EVENT_OEM_DEFINED_START = 0x0101;
        public const int EVENT_OEM_DEFINED_END = 0x01FF;
        public const int EVENT_SYSTEM_ALERT = 0x0002;
        public const int EVENT_SYSTEM_ARRANGMENTPREVIEW = 0x8016;
        public const int EVENT_SYSTEM_CAPTUREEND = 0x0009;
        public const int EVENT_SYSTEM_CAPTURESTART = 0x0008;
        public const int EVENT_SYSTEM_CONTEXTHELPEND = 0x000D;
        public const int EVENT_SYSTEM_CONTEXTHELPSTART = 0x000C;
        public const int EVENT_SYSTEM_DESKTOPSWITCH = 0x0020;
        public const int EVENT_SYSTEM_DIALOGEND = 0x0011;
        public const int EVENT_SYSTEM_DIALOGSTART = 0x0010;
        public const int EVENT_SYSTEM_DRAGDROPEND = 0x000F;
        public const int EVENT_SYSTEM_DRAGDROPSTART = 0x000E;
        public const int EVENT_SYSTEM_END = 0x00FF;
        public const int EVENT_SYSTEM_FOREGROUND = 0x0003; // Uses win32 accessibility IDs
        public const int EVENT_SYSTEM_MENUPOPUPEND = 0x0007; // Uses win32 accessibility IDs
        public const int EVENT_SYSTEM_MENUPOPUPSTART = 0x0006; // Uses win32 accessibility IDs
        public const int EVENT_SYSTEM_MENUEND = 0x0005;
        public const int EVENT_SYSTEM_MENUSTART = 0x0004;
        public const int EVENT_SYSTEM_MINIMIZEEND = 0x0017;
        public const int EVENT_SYSTEM_MINIMIZESTART = 0x0016;
        public const int EVENT_SYSTEM_MOVESIZEEND = 0x000B;
        public const int EVENT_SYSTEM_MOVESIZESTART = 0x000A;
        public const int EVENT_SYSTEM_SCROLLINGEND = 0x0013;
        public const int EVENT_SYSTEM_SCROLLINGSTART = 0x0012;
        public const int EVENT_SYSTEM_SOUND = 0x0001;
        public const int EVENT_SYSTEM_SWITCHEND = 0x0015;
        public const int EVENT_SYSTEM_SWITCHSTART = 0x0014;
        public const int EVENT_UIA_EVENTID_START = 0x4E00;
        public const int EVENT_UIA_EVENTID_END = 0x4EFF;
        public const int EVENT_UIA_PROPID_START = 0x7500;
        public const int EVENT_UIA_PROPID_END = 0x75FF;
    }

    public static class ObjectIdentifiers
    {
        public const int OBJID_CLIENT = -4;
        public const int OBJID_WINDOW = 0;
        public const int OBJID_VSCROLL = -5;
        public const int OBJID_HSCROLL = -6;
        public const int OBJID_MENU = -3;
        public const int OBJID_SYSMENU = -1;
        public const int OBJID_NATIVEOM = -16;
        public const int OBJID_CARET = -8;
    }
}
