/*
 * Accessible wrapper for a Form. Its name is the caption, and its AutomationId joins
 * GetControlId() and the caption with an underscore: X and Options give X_Options.
 */
using System.Windows.Forms;
using LorsaLio.Uia;

namespace Autodesk.LorsaLio
{  
    public class FormAccessible :
    ItemContainerAccessible
    {
        public FormAccessible(Form owner, UiaAccessibleObjectBase parent) :
            base(owner, parent)
        {

        }

        protected override string GetNameCore()
        {
            return Owner.Text;
        }

        protected override string GetAutomationIdCore()
        {
            return $"{GetControlId()}_{Owner.Text}";
        }
    }
}
