/*
 * Composite format strings that join two values with an underscore or a dot.
 */
namespace Autodesk.LorsaLio
{
    public class Consts
    {
        public const string Automation_Prefix_0_1 = "{0}_{1}";

        public const string Automation_DotPrefix_0_1 = "{0}.{1}";
    }
}
