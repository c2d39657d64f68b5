// Stand-in for Interop.UIAutomationClient, the COM interop Windows generates for UIAutomationCore's
// client API (CUIAutomation). It declares only what ElementInfoHelper calls, so that the library
// builds off Windows. Nothing implements it: CUIAutomation is a COM class that only Windows can
// activate, and Mono can't (Marshal.GetTypeFromCLSID throws PlatformNotSupportedException).

namespace UIAutomationClient
{
    public struct tagPOINT
    {
        public int x;
        public int y;
    }

    public interface IUIAutomationElement
    {
        string CurrentAutomationId { get; }
        string CurrentClassName { get; }
        string CurrentFrameworkId { get; }
        int CurrentHasKeyboardFocus { get; }
        int CurrentIsEnabled { get; }
        string CurrentLocalizedControlType { get; }
        int CurrentControlType { get; }
        string CurrentName { get; }
    }

    public interface IUIAutomationTreeWalker
    {
        IUIAutomationElement GetParentElement(IUIAutomationElement element);
    }

    public interface IUIAutomation
    {
        IUIAutomationTreeWalker ControlViewWalker { get; }
        IUIAutomationElement ElementFromHandle(System.IntPtr hwnd);
        IUIAutomationElement ElementFromPoint(tagPOINT pt);
        IUIAutomationElement GetFocusedElement();
    }

    public interface CUIAutomation : IUIAutomation
    {
    }
}
