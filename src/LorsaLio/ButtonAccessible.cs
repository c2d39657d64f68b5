/*
 * Exposes a Windows Forms control as a UIA element that can be invoked. The constructor hooks the
 * owner's Click event so clicks raise an Invoked automation event, GetPattern hands out this
 * object for the invoke pattern, and Invoke performs the click itself. Its name is the owner's
 * Text.
 */
using Autodesk.UiaSupport;
using System.Windows.Input;
using System.Windows.Forms;

namespace Autodesk.LorsaLio
{
    public class ButtonAccessible : 
        UiaAccessibleObjectBase,
        UIA.IInvokeProvider
    {
        public ButtonAccessible(Control owner, UiaAccessibleObjectBase parent)
            : base(owner, parent)
        {
            if (Owner != null)
            {
                Owner.Click += new System.EventHandler(OnUiaInvokeEvent);
            }
        } 

        public override object GetPattern(int patternId)
        {
            if(patternId == UIA.UIA.InvokePatternId)
            {
                return this;
            }

            return base.GetPattern(patternId);
        }
        public virtual void Invoke()
        {
            Button btn = Owner as Button;
            if(btn != null)
            {
                btn.PerformClick();
            }
            else
            {
                // An owner that is not a Button gets a simulated left mouse click at the centre of
                // GetRect's rectangle: left 100, width 80, top 20 and height 30 give (140, 35),
                // truncated to int.
                var btnRect = GetRect();
                int x = (int)(btnRect.left + btnRect.width *0.5);
                int y = (int)(btnRect.top + btnRect.height * 0.5);

                InputHelper.SimulateMouseClick(x, y, MouseButton.Left, ModifierKeys.None);
            }
        }

        protected override string GetNameCore()
        {
            return Owner.Text;
        }

        protected void OnUiaInvokeEvent(object sender, System.EventArgs e)
        {
            RaiseAutomationEvent(UIA.UIA.Invoke_InvokedEventId);
             
        }
    }
}
