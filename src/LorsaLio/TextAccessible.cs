/*
 * Exposes a control's Text through the UIA value pattern. Value reads the text, SetValue writes
 * it, and a TextChanged handler hooked in the constructor reports changes as value-changed events
 * while recording.
 */
using System;
using System.Windows.Forms;
using Autodesk.UiaSupport;

namespace Autodesk.LorsaLio
{
    public class TextAccessible :
        UiaAccessibleObjectBase,
        UIA.IValueProvider
    {
        public TextAccessible(Control owner, UiaAccessibleObjectBase parent) : 
            base (owner, parent)
        {
            Owner.TextChanged += new EventHandler(OnUiaTextChangeEvent);
        }
        
        /// <summary>
        /// Control value
        /// </summary>
        public string Value
        {
            get
            {
                if(Owner != null)
                {
                    return Owner.Text;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public int IsReadOnly
        {
            get { return 0; }
        }

        public override object GetPattern(int patternId)
        {
            if(patternId == UIA.UIA.ValuePatternId)
            {
                return this;
            }
            return base.GetPattern(patternId);
        }

        public void SetValue(string val)
        {
            if(Owner != null)
            {
                Owner.Text = val;
            }
        }

        protected virtual void OnUiaTextChangeEvent(object sender, System.EventArgs e)
        {
            // Only changes on the focused control are raised, so text set while another control
            // has focus, including through SetValue, is not reported. The old value is always sent
            // as an empty string.
            if (UIASupport.IsUIARecordingEnabled && Owner.Focused)
			{
			
                RaiseAutomationPropertyChangedEvent(UIA.UIA.ValueValuePropertyId, string.Empty, Owner.Text);
			}
        }
    }
}
