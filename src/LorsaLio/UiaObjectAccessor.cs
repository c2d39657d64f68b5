using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using LorsaLio.Uia;

namespace Autodesk.LorsaLio
{
    public class UiaObjectAccessor
    {
        /// <summary>
        /// Captured on the thread of the first InvokeAsync call. Later calls from any thread queue
        /// onto that same dispatcher.
        /// </summary>
        private static Dispatcher s_dispatcher = null;
        #region UIA Members

        public static void InvokeAsync(Action action)
        {
            if (s_dispatcher == null)
                s_dispatcher = Dispatcher.CurrentDispatcher;
            s_dispatcher.InvokeAsync(action);
        }

        /// <summary>
        /// Only WM_GETOBJECT requests for the UIA root object id count. Other object ids go on to
        /// the original window procedure.
        /// </summary>
        public static bool IsGetUiaObject(Message msg)
        {
            if (msg.Msg == User32Api.WM_GETOBJECT &&
               (int)msg.LParam.ToInt64() == UiaCoreProviderApi.RootObjectId)
            {
                return true;
            }
            return false;
        }

        #region Accessible

        private static Dictionary<IntPtr, UiaAccessibleObjectBase> s_accessibleMap = null;
        #endregion

        public static void AddFormAcessible(FormAccessible formAccessible)
        {
            //get all child control and register wndproc and 
            AddAccessible(formAccessible);
            // The form is registered first because _CreateMenuAccessible only attaches a menu to a
            // handle already in the map.
            _CreateMenuAccessible(formAccessible.Owner);

            CreateChildControlAccessible(formAccessible.Owner, formAccessible);
        }

        public static void AddAccessible(UiaAccessibleObjectBase accessible)
        {
            if (s_accessibleMap == null)
                s_accessibleMap = new Dictionary<IntPtr, UiaAccessibleObjectBase>();
            if (!s_accessibleMap.ContainsKey(accessible.OwnerHandle))
                s_accessibleMap.Add(accessible.OwnerHandle, accessible);
        }

        public static UiaAccessibleObjectBase TryGetAccessible(IntPtr hwnd)
        {
            if (s_accessibleMap == null)
                s_accessibleMap = new Dictionary<IntPtr, UiaAccessibleObjectBase>();
            UiaAccessibleObjectBase accessible;
            s_accessibleMap.TryGetValue(hwnd, out accessible);
            return accessible;
        }

        #region WndProc
        private delegate IntPtr WindowProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Kept in a static field so the delegate stays reachable while native code holds its
        /// function pointer. If it were collected, subclassed windows would call into freed code.
        /// </summary>
        private static WindowProc _newWndProc = new WindowProc(WndProc);
        private static Dictionary<IntPtr, IntPtr> _ControlsOldCallBack = new Dictionary<IntPtr, IntPtr>();
        #endregion

        public static void CreateChildControlAccessible(Control control, UiaAccessibleObjectBase parent)
        {
            foreach (Control child in control.Controls)
            {
                // Reading Handle creates the window handle if it does not exist yet. Handles
                // already registered are skipped along with their subtree.
                if (s_accessibleMap.ContainsKey(child.Handle))
                    continue;
                UiaAccessibleObjectBase currentParent = UiaAccessibleFactory.CreateControlAccessible(child, parent);
                _CreateMenuAccessible(child);

                _RegisterControlWndProcHook(child);
                // A control with no accessible type is left out of the tree, and its children
                // attach to the nearest accessible ancestor.
                if (currentParent == null)
                    currentParent = parent;
                CreateChildControlAccessible(child, currentParent);
            }
        }


        private static void _CreateMenuAccessible(Control control)
        {
            if (control.ContextMenuStrip == null)
                return;

            // A context menu shared by several controls gets one accessible, parented under the
            // first registered control seen with it.
            if (s_accessibleMap.ContainsKey(control.ContextMenuStrip.Handle))
                return;
            if (s_accessibleMap.TryGetValue(control.Handle, out var parent))
            {
                UiaAccessibleFactory.CreateControlAccessible(control.ContextMenuStrip, parent);
                _RegisterControlWndProcHook(control.ContextMenuStrip);
            }
        }

        /// <summary>
        /// Removes the accessible and restores the original window procedure. Each step is skipped
        /// when the handle is unknown to it.
        /// </summary>
        public static void Detach(IntPtr handle)
        {
            if (s_accessibleMap != null && s_accessibleMap.ContainsKey(handle))
            {
                s_accessibleMap.Remove(handle);
            }
            if (_ControlsOldCallBack != null && _ControlsOldCallBack.ContainsKey(handle))
            {
                // a window that outlives its accessible, such as a shared context menu, gets its own procedure back
                NativeMethods.SetWindowLongPtr(handle, User32Api.GWLP_WNDPROC, _ControlsOldCallBack[handle]);
                _ControlsOldCallBack.Remove(handle);
            }
        }

        private static bool _RegisterControlWndProcHook(Control control)
        {
            if (_CanRegister(control))
            {
                IntPtr oldWndProc = _SetWindowProc(control.Handle);
                // Dictionary.Add throws on a duplicate key; _CanRegister has already ruled
                // duplicates out.
                _ControlsOldCallBack.Add(control.Handle, oldWndProc);
                return true;
            }
            return false;
        }

        private static bool _CanRegister(Control ctrl)
        {
            if (!_ControlsOldCallBack.ContainsKey(ctrl.Handle) && ctrl.Handle != IntPtr.Zero) return true;
            return false;
        }

        private static IntPtr _SetWindowProc(IntPtr hWnd)
        {
            IntPtr hFun = Marshal.GetFunctionPointerForDelegate(_newWndProc);
            return NativeMethods.SetWindowLongPtr(hWnd, User32Api.GWLP_WNDPROC, hFun);
        }

        /// <summary>
        /// Answers UIA root requests from the accessible map and returns zero for unregistered
        /// handles. Every other message goes to the saved original procedure, or gets zero when
        /// none was saved.
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            if (IsGetUiaObject(Message.Create(hwnd, uMsg, wParam, lParam)))
            {
                var el = UiaObjectAccessor.TryGetAccessible(hwnd);
                if (el != null)
                {
                    return UiaCoreProviderApi.UiaReturnRawElementProvider(
                        hwnd, wParam, lParam, ElementProxy.StaticWrap(el));
                }
                else
                    return IntPtr.Zero;
            }

            IntPtr oldWndProc;
            if (_ControlsOldCallBack.TryGetValue(hwnd, out oldWndProc))
            {
                return NativeMethods.CallWindowProc(oldWndProc, hwnd, uMsg, wParam, lParam);
            }
            else
            {
                return IntPtr.Zero;
            }


        }
        #endregion
    }
}
