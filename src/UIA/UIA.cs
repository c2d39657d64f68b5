using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UIA
{
    public static class UIA
    {
        public const int InvokePatternId = 10000;
        public const int ValuePatternId = 10002;
        public const int Invoke_InvokedEventId = 20009;
        public const int SelectionItem_ElementAddedToSelectionEventId = 20010;
        public const int SelectionItem_ElementSelectedEventId = 20012;
        public const int AutomationIdPropertyId = 30011;
        public const int ValueValuePropertyId = 30045;
    }

    [TypeIdentifier("930299ce-9965-4dec-b0f4-a54848d4b667", "UIA.ProviderOptions")]
    public enum ProviderOptions
    {
        ProviderOptions_ServerSideProvider = 2,
        ProviderOptions_UseComThreading = 32
    }

    [TypeIdentifier("930299ce-9965-4dec-b0f4-a54848d4b667", "UIA.StructureChangeType")]
    public enum StructureChangeType
    {
        StructureChangeType_ChildAdded = 0,
        StructureChangeType_ChildRemoved = 1,
        StructureChangeType_ChildrenInvalidated = 2,
        StructureChangeType_ChildrenBulkAdded = 3,
        StructureChangeType_ChildrenBulkRemoved = 4,
        StructureChangeType_ChildrenReordered = 5
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("930299ce-9965-4dec-b0f4-a54848d4b667", "UIA.UiaRect")]
    public struct UiaRect
    {
        public double left;
        public double top;
        public double width;
        public double height;
    }

    [TypeIdentifier("930299ce-9965-4dec-b0f4-a54848d4b667", "UIA.NavigateDirection")]
    public enum NavigateDirection
    {
        NavigateDirection_Parent = 0,
        NavigateDirection_NextSibling = 1,
        NavigateDirection_PreviousSibling = 2,
        NavigateDirection_FirstChild = 3,
        NavigateDirection_LastChild = 4
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("D6DD68D1-86FD-4332-8666-9ABEDEA2D24C")]
    [TypeIdentifier]
    public interface IRawElementProviderSimple
    {
        //
        // Summary:
        //     Providers can specify an option to receive exceptions raised in response to
        //     the provider_CallbackException event.
        [DispId(1610678272)]
        ProviderOptions ProviderOptions
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        //
        // Summary:
        //     Determines whether the element supports the specified pattern.
        //
        // Parameters:
        //   patternId:
        //     The pattern to test for support.
        //
        // Returns:
        //     An object exposing the programmatic interface for the specified pattern. The
        //     object is stable for the life of the element; repeated requests to the element
        //     will return the same interface. Return null if the pattern is not supported.
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetPatternProvider([In] int patternId);

        //
        // Summary:
        //     Gets property values for the element.
        //
        // Parameters:
        //   propertyId:
        //     The identifier of the property.
        //
        // Returns:
        //     The value or element that supports ISupportErrorInfo of the property as a variant.
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetPropertyValue([In] int propertyId);

        //
        // Summary:
        //     Gets the parent of a proxied element.
        [DispId(1610678275)]
        IRawElementProviderSimple HostRawElementProvider
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("F7063DA8-8359-439C-9297-BBC5299A7D87")]
    [TypeIdentifier]
    public interface IRawElementProviderFragment
    {
        //
        // Summary:
        //     Retrieves a UI Automation provider for the specified element.
        //
        // Parameters:
        //   direction:
        //     Specifies whether to look in the parent, child, sibling, first child, or last
        //     child direction.
        //
        // Returns:
        //     The requested element if found, or the item or the fragment root.
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IRawElementProviderFragment Navigate([In] NavigateDirection direction);

        //
        // Summary:
        //     Gets the run-time identifier for the element.
        //
        // Returns:
        //     A safearray of integers representing the runtime identifier. An array of length
        //     0 represents a null safearray, which is a valid case for a virtualized element.
        //     Anything else is an error.
        [MethodImpl(MethodImplOptions.InternalCall)]
        Array GetRuntimeId();

        //
        // Summary:
        //     Gets the bounding rectangle of the element.
        //
        // Returns:
        //     The bounding rectangle as a UiaRect.
        UiaRect BoundingRectangle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        //
        // Summary:
        //     Returns the child element if there are embedded fragments contained in another
        //     app, such as a spreadsheet within a document.
        //
        // Returns:
        //     The embedded fragment. This is always an IRawElementProviderFragmentRoot. Returns
        //     null if no embedded fragments are found.
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN, SafeArrayUserDefinedSubType = typeof(IRawElementProviderFragmentRoot))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Array GetEmbeddedFragmentRoots();

        //
        // Summary:
        //     Sets focus to this element.
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFocus();

        //
        // Summary:
        //     Gets the fragment root object.
        [DispId(1610678277)]
        IRawElementProviderFragmentRoot FragmentRoot
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("620CE2A5-AB8F-40A9-86CB-DE3C75599B58")]
    [TypeIdentifier]
    public interface IRawElementProviderFragmentRoot
    {
    }

    //
    // Summary:
    //     Marks an item that is an interface used by UIA.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("54FCB24B-E18E-47A2-B4D3-ECCBE77599A2")]
    [TypeIdentifier]
    public interface IInvokeProvider
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Invoke();
    }

    //
    // Summary:
    //     Marks an item that is an interface used by UIA.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("2ACAD808-B2D4-452D-A407-91FF1AD167B2")]
    [TypeIdentifier]
    public interface ISelectionItemProvider
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Select();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddToSelection();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveFromSelection();

        [DispId(1610678275)]
        int IsSelected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678276)]
        IRawElementProviderSimple SelectionContainer
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    //
    // Summary:
    //     Marks an item that is an interface used by UIA.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("FB8B03AF-3BDF-48D4-BD36-1A65793BE168")]
    [TypeIdentifier]
    public interface ISelectionProvider
    {
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN, SafeArrayUserDefinedSubType = typeof(IRawElementProviderSimple))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Array GetSelection();

        [DispId(1610678273)]
        int CanSelectMultiple
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678274)]
        int IsSelectionRequired
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    //
    // Summary:
    //     Marks an item that is an interface used by UIA.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("C7935180-6FB3-4201-B174-7DF73ADBF64A")]
    [TypeIdentifier]
    public interface IValueProvider
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In][MarshalAs(UnmanagedType.LPWStr)] string val);

        [DispId(1610678273)]
        string Value
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678274)]
        int IsReadOnly
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    //
    // Summary:
    //    Marks an item that is an interface used by UIA.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("E747770B-39CE-4382-AB30-D8FB3F336F24")]
    [TypeIdentifier]
    public interface IItemContainerProvider
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IRawElementProviderSimple FindItemByProperty([In][MarshalAs(UnmanagedType.Interface)] IRawElementProviderSimple pStartAfter, [In] int propertyId, [In][MarshalAs(UnmanagedType.Struct)] object Value);
    }
}
