using System;
using System.Threading;
using LorsaLio.Uia;

namespace Autodesk.UiaSupport
{
    /// <summary>
    /// Support UIA API for all platform
    /// </summary>
    [UIAAttribute]
    public static class UIASupport
    {
        ///////////////////////////////////////////////////////////////////////
        // Record support function
        ///////////////////////////////////////////////////////////////////////
        public delegate void RaiseSyncRecordingEventHandler();

        /// <summary>
        /// Global event for sync recording event, like click on OK /Cancel which would close the control
        /// </summary>
        public static event RaiseSyncRecordingEventHandler RaiseSyncRecordingEvent;

        /// <summary>
        /// Should we delay the click event of control, so that the UIA recording could record the event before the control disappear.
        /// Use Invoke(Action,id) to execute the async task.
        /// </summary>
        public static bool ShouldDelayNotification
        {
            // The delay follows the recording flag only; enabling replay does not turn it on.
            get { return IsUIARecordingEnabled; }
        }

        public static bool IsUIARecordingEnabled
        {
            get;
            set;
        } = false;

        public static bool IsUIAReplayingEnabled
        { 
            get;  
            set;
        } = false;

        public static string ReplayingCaseBuildNumber 
        {  
            get;  
            set;
        } = string.Empty;

        /// <summary>
        /// Only ids exactly equal to these strings, compared case-sensitively, trigger the sync
        /// wait in Invoke(Action, id).
        /// </summary>
        private static string SYNC_CONTROL_ID_IDCANCEL = "IDCANCEL";

        private static string SYNC_CONTROL_ID_IDOK = "IDOK";

        /// <summary>
        /// Upper bound on the wait for the recorder. After 5000 ms the action runs even if the
        /// event was never set.
        /// </summary>
        private static int SYNC_TIMEOUT_MS = 5000;

        /// <summary>
        ///  Use a global event for sync the recording event with the closing control event.
        ///  At least in WPF the control is destroyed immediately after clicking Cancel/Ok button.
        ///  It's a tricky work to delay the control closing. So let's try this way.
        /// </summary>
        public static ManualResetEvent RaiseSyncRecordingEventResetEvent = new ManualResetEvent(false);


        /// <summary>
        ///  This could make sure that the value change event are logged before the MINIMIZE/MAXIMIZE event.
        ///  Because some times the change of MINIMIZE/MAXIMIZE button is asynchronized in title bar.
        ///  The ValueChange event was fire at the end of the sync.
        /// </summary>
        public static ManualResetEvent RvecChangeSyncEvent = new ManualResetEvent(true);

        /// <summary>
        /// Check if the controlid mapped with IDCANCEL/IDOK
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static bool IsNeedSyncRecordingEventById(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return false;
            }

            return id.Equals(SYNC_CONTROL_ID_IDCANCEL) || id.Equals(SYNC_CONTROL_ID_IDOK);
        }

        /// <summary>
        /// Sync the record event with the trigger click event, to make sure that the UIA event happen before the native control gone
        /// </summary>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task SyncRecordingEvent()
        {
            // When recording is off or nothing subscribes, the task completes at once without
            // waiting.
            if (ShouldDelayNotification && RaiseSyncRecordingEvent != null)
            {
                // Reset before raising, so a Set left over from an earlier sync cannot release
                // this wait early. Handlers raised below are expected to Set the event once
                // recording is done.
                RaiseSyncRecordingEventResetEvent.Reset();

                //raise the serial of event for UIA event record
                RaiseSyncRecordingEvent();

                // The wait runs on a pool thread so the calling thread is not blocked. WaitOne's
                // result is ignored, so a timeout and a signal continue the same way.
                await System.Threading.Tasks.Task.Run(() => RaiseSyncRecordingEventResetEvent.WaitOne(SYNC_TIMEOUT_MS));
            }
        }

        /// <summary>
        /// async void: the caller gets no task and cannot observe completion or exceptions from
        /// action. If the sync needs no wait, action runs inline before this method returns.
        /// </summary>
        public static async void Invoke(Action action)
        {
            await SyncRecordingEvent();

            action();
        }

        /// <summary>
        /// Only ids matching IDOK or IDCANCEL wait. Other ids, including null or blank ones, run
        /// action immediately on the calling thread.
        /// </summary>
        public static async void Invoke(Action action, string id)
        {
            if (IsNeedSyncRecordingEventById(id))
            {
                await SyncRecordingEvent();
            }

            action();
        }

        //////////////////////////////////////////////////////////////////////////
        // UIA API for WPF UIA and UWP UIA adaptation
        // We don't support other UIA framework
        //////////////////////////////////////////////////////////////////////////

        public static int SystemDoubleClickTime = System.Windows.Forms.SystemInformation.DoubleClickTime;

        /// <summary>
        /// Raise for control like ScrollButton/Icon, which don't have the event supported
        /// </summary>
        public static void RaiseUIAInvokeEvent(System.Windows.UIElement element)
        {
            // Peer creation is skipped when no client listens for Invoked events.
            if(System.Windows.Automation.Peers.AutomationPeer.ListenerExists(System.Windows.Automation.Peers.AutomationEvents.InvokePatternOnInvoked))
            {
                System.Windows.Automation.Peers.AutomationPeer peer = System.Windows.Automation.Peers.UIElementAutomationPeer.CreatePeerForElement(element);
                if (peer != null)
                {
                    peer.RaiseAutomationEvent(System.Windows.Automation.Peers.AutomationEvents.InvokePatternOnInvoked);
                }
            }
        }

        /// <summary>
        /// WPF raise the event with parameter
        /// </summary>
        public static void RaiseValueChangeEvent(System.Windows.UIElement element, string oldValue, string newValue)
        {
            // Unlike the invoke and selection helpers, this is gated on recording being enabled
            // rather than on a listener existing.
            if (IsUIARecordingEnabled)
            {
                System.Windows.Automation.Peers.AutomationPeer peer = System.Windows.Automation.Peers.UIElementAutomationPeer.CreatePeerForElement(element);
                if (peer != null)
                {
                    peer.RaisePropertyChangedEvent(System.Windows.Automation.ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
                }
            }
        }
        
        public static void RaiseUIAToggleEvent(System.Windows.UIElement element, bool on)
        {
            // Raised whether or not a listener exists. The old state is taken to be the opposite
            // of on, so passing true reports Off to On, and Indeterminate is never produced from
            // here.
            System.Windows.Automation.Peers.AutomationPeer peer = System.Windows.Automation.Peers.UIElementAutomationPeer.CreatePeerForElement(element);
            if (peer != null)
            {
                peer.RaisePropertyChangedEvent(System.Windows.Automation.TogglePatternIdentifiers.ToggleStateProperty, ConvertToToggleState(!on),
                    ConvertToToggleState(on));
            }
        }
        
        /// <summary>
        /// null maps to Indeterminate.
        /// </summary>
        private static System.Windows.Automation.ToggleState ConvertToToggleState(bool? value)
        {
            if (value.HasValue)
            {
                return value.Value ? System.Windows.Automation.ToggleState.On : System.Windows.Automation.ToggleState.Off;
            }

            return System.Windows.Automation.ToggleState.Indeterminate;
        }

        public static void RaiseUIASelectionEvent(System.Windows.Controls.Primitives.Selector selector, object selectedItem, UIASelectionMode mode = UIASelectionMode.Select)
        {
            // Select is the default and also covers any unlisted mode value.
            System.Windows.Automation.Peers.AutomationEvents evnt = System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementSelected;
            switch (mode)
            {
                case UIASelectionMode.Add:
                    evnt = System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementAddedToSelection;
                    break;
                case UIASelectionMode.Remove:
                    evnt = System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection;
                    break;
                case UIASelectionMode.Select:
                default:
                    break;
            }

            if (System.Windows.Automation.Peers.AutomationPeer.ListenerExists(evnt))
            {
                // FromElement only returns a peer that already exists, unlike CreatePeerForElement
                // above, so nothing is raised if the selector has no peer yet.
                System.Windows.Automation.Peers.AutomationPeer peer = System.Windows.Automation.Peers.UIElementAutomationPeer.FromElement(selector);
                if (peer != null && peer.GetChildren() != null)
                {
                    foreach (System.Windows.Automation.Peers.AutomationPeer child in peer.GetChildren())
                    {
                        System.Windows.Automation.Peers.ItemAutomationPeer itemChild = child as System.Windows.Automation.Peers.ItemAutomationPeer;
                        // Items are matched by reference; only the first matching child raises the
                        // event, then the method returns.
                        if (itemChild != null && itemChild.Item == selectedItem)
                        {
                            itemChild.RaiseAutomationEvent(evnt);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raise for TreeView to announce the Expand/Collapse state change
        /// </summary>
        /// <param name="element"></param>
        /// <param name="bExpand"></param>
        public static void RaiseUIAExpandEvent(System.Windows.UIElement element, bool bExpand)
        {
            // As with selection, only an existing peer is used. bExpand true reports Collapsed to
            // Expanded; false reports the reverse.
            System.Windows.Automation.Peers.AutomationPeer peer = System.Windows.Automation.Peers.UIElementAutomationPeer.FromElement(element);
            if(peer != null)
            {
                var p_id = System.Windows.Automation.ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty;
                var oldValue = bExpand ? System.Windows.Automation.ExpandCollapseState.Collapsed : System.Windows.Automation.ExpandCollapseState.Expanded;
                var newValue = bExpand ? System.Windows.Automation.ExpandCollapseState.Expanded : System.Windows.Automation.ExpandCollapseState.Collapsed;
               
                peer.RaisePropertyChangedEvent(p_id, oldValue, newValue);
            }
        }
    }
}
