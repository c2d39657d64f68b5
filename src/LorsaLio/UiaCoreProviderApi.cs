/*
 * Exposes static wrappers over native UIA core provider calls in NativeMethods, along with
 * constants used by UIA providers. Each method forwards its arguments directly and returns the
 * native result. ElementProxy uses UiaHostProviderFromHwnd, and accessible objects call
 * UiaClientsAreListening before raising events.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace Autodesk.LorsaLio
{
    /// <summary>
    /// Provides wrapper access to selected native UIA core provider methods
    /// </summary>
    static public class UiaCoreProviderApi
    {
        // IsGuiThread parameter for UiaAppendRuntimeId() API.
        public const int AppendRuntimeId = 0x03;

        // UIA_InvalidateLimit from UIAWindowsProvider.hxx
        public const int InvalidateLimit = 20;

        // UIA_ItemsInvalidateLimit from UIAWindowsProvider.hxx
        public const int ItemsInvalidateLimit = 5;

        // root id for UiaRoot provider
        public const int RootObjectId = -25;

        [SecurityCritical, SecuritySafeCritical]
        public static bool UiaClientsAreListening()
        {
            return NativeMethods.RawUiaClientsAreListening();
        }

        /// <summary>
        /// The native call fills the host provider through an out parameter, and that value is
        /// returned as is.
        /// </summary>
        [SecuritySafeCritical, SecurityCritical]
        public static UIA.IRawElementProviderSimple UiaHostProviderFromHwnd(IntPtr hwnd)
        {
            UIA.IRawElementProviderSimple provider;
            NativeMethods.RawUiaHostProviderFromHwnd(hwnd, out provider);
            return provider;
        }

        [SecurityCritical, SecuritySafeCritical]
        public static void UiaRaiseAutomationEvent(UIA.IRawElementProviderSimple provider, int eventId)
        {
            NativeMethods.RawUiaRaiseAutomationEvent(provider, eventId);
        }

        [SecurityCritical, SecuritySafeCritical]
        public static void UiaRaiseAutomationPropertyChangedEvent(UIA.IRawElementProviderSimple provider, int propertyId, object oldValue, object newValue)
        {
            NativeMethods.RawUiaRaiseAutomationPropertyChangedEvent(provider, propertyId, oldValue, newValue);
        }

        /// <summary>
        /// A null runtimeId is passed with a length of 0, so callers may omit it.
        /// </summary>
        [SecuritySafeCritical, SecurityCritical]
        public static void UiaRaiseStructureChangedEvent(UIA.IRawElementProviderSimple provider, UIA.StructureChangeType structureChangeType, Int32[] runtimeId)
        {
            NativeMethods.RawUiaRaiseStructureChangedEvent(provider, structureChangeType, runtimeId, runtimeId == null ? 0 : runtimeId.Length);
        }

        /// <summary>
        /// Hands the provider back to the native layer for the given window and message parameters,
        /// and returns the native result to the caller.
        /// </summary>
        [SecurityCritical, SecuritySafeCritical]
        public static IntPtr UiaReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, UIA.IRawElementProviderSimple el)
        {
            return NativeMethods.RawUiaReturnRawElementProvider(hwnd, wParam, lParam, el);
        }
    }
}
