/*
 * Checks two behaviours of the UIA support code. While recording is on, Invoke runs an "IDYES"
 * action at once, but for "IDOK" it first raises the sync-recording event and runs the action only
 * after the handler sets the reset event. A UIAKeyDown keeps its key flag on only until it is
 * disposed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.UiaSupport;
using Xunit;

namespace LorsaLio.Tests
{
    public class UIASupportTests
    {
        [Fact]
        public void InvokeWaitsForTheSyncHandlerOnlyForOkAndCancelWhileRecording()
        {
            var order = new List<string>();
            var done = new ManualResetEventSlim();
            // "recorded" is added 200 ms later on another thread, so it comes before "ok" only if
            // Invoke waits for the reset event.
            UIASupport.RaiseSyncRecordingEventHandler handler = () =>
            {
                lock (order) order.Add("sync");
                Task.Run(() =>
                {
                    Thread.Sleep(200);
                    lock (order) order.Add("recorded");
                    UIASupport.RaiseSyncRecordingEventResetEvent.Set();
                });
            };
            UIASupport.RaiseSyncRecordingEvent += handler;
            UIASupport.IsUIARecordingEnabled = true;
            try
            {
                UIASupport.Invoke(() => order.Add("other"), "IDYES");
                Assert.Equal(new[] { "other" }, order);

                UIASupport.Invoke(() => { lock (order) order.Add("ok"); done.Set(); }, "IDOK");
                // Waiting on done lets the order check hold even if the action runs after Invoke
                // returns.
                Assert.True(done.Wait(5000));
                Assert.Equal(new[] { "other", "sync", "recorded", "ok" }, order);
            }
            finally
            {
                // The flag and event are static, so they are restored here for later tests.
                UIASupport.IsUIARecordingEnabled = false;
                UIASupport.RaiseSyncRecordingEvent -= handler;
            }
        }

        [Fact]
        public void AKeyIsDownWhileItsUIAKeyDownLives()
        {
            using (new UIAKeyDown(VirtualKeyShort.CONTROL))
            {
                Assert.True(UIAKeyDown.IsFlagOn(VirtualKeyShort.CONTROL));
                Assert.False(UIAKeyDown.IsFlagOn(VirtualKeyShort.LBUTTON));
            }
            Assert.False(UIAKeyDown.IsFlagOn(VirtualKeyShort.CONTROL));
        }
    }
}
