/*
 * Collects UI Automation properties of an element located by screen point, keyboard focus or
 * window handle, plus one level of parent data, into an XML-serializable AutomationElementInfo.
 * ElementInfoHelper holds one shared IUIAutomation COM object created in its static constructor.
 * All lookups funnel through GetFullElementInfoFromCache and GetElementInfo.
 * RaiseCustomAutomationEvent wraps a result with a property id and value in an
 * ElementInfoCollector, serializes it to XML, and publishes the text as a value-changed event on a
 * provider.
 */
using System;
using System.Linq;
using System.IO;
using UIAutomationClient;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

/*
 * Purpose: from point of the mouse, the focus or a window handle, get some ui automation element property like automation id, class name etc.
 * together with the properties of the parent element.
 */

namespace Autodesk.LorsaLio
{
    /// <summary>
    /// Plain data object serialized by XmlSerializer. Parent nests one more AutomationElementInfo,
    /// and the string members start as "", so an element whose property reads fail still serializes
    /// with empty text.
    /// </summary>
    [Serializable]
    public class AutomationElementInfo
    {
        public AutomationElementInfo Parent { get; set; }
        public string AutomationId { get; set; } = "";
        public string ClassName { get; set; } = "";
        public string Name { get; set; } = "";
        public string Framework { get; set; } = "";
        public string LocalizedControlType { get; set; } = "";

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; a call with no arguments binds here
        /// rather than to the overload with an optional parent.
        /// </summary>
        public AutomationElementInfo()
        {
        }

        public AutomationElementInfo(AutomationElementInfo parent = null)
        {
            this.Parent = parent;
        }

        public bool IsEnabled { get; set; }
        public bool HasKeyboardFocus { get; set; }
        public int ControlType { get; set; }
    }

    /// <summary>
    /// Envelope sent by RaiseCustomAutomationEvent: a property id (default -1), its value as a
    /// string, and the element info stored in ElmentInfo.
    /// </summary>
    [Serializable]
	[Autodesk.UiaSupport.UIAAttribute]
	public class ElementInfoCollector
	{
		/// <summary>
		/// property id could be name/controltype/handle
		/// </summary>
        public int PropertyId { get; set; } = -1;

        /// <summary>
        /// property value is the corresponding to data to propertyid. string is used to pass the data.
        /// </summary>
        public string Value { get; set; } = "";
        public AutomationElementInfo ElmentInfo { get; set; }
		
		public ElementInfoCollector()
		{
		}
		
		public ElementInfoCollector(int propId, string value, AutomationElementInfo info)
		{
			PropertyId = propId;
			Value = value;
			ElmentInfo = info;
		}
	}

    public static class ElementInfoHelper
    {
        /// <summary>
        /// Shared COM automation object used by every lookup. It is public and writable, so
        /// replacing it changes all later queries.
        /// </summary>
        public static IUIAutomation Automation;
        static ElementInfoHelper()
        {
            if (null == Automation)
            {
                // Creates the COM class registered under this CLSID and casts it to CUIAutomation.
                // If creation throws, the exception surfaces as a TypeInitializationException on
                // first use of ElementInfoHelper.
                Guid uiaobjGuid = new Guid("FF48DBA4-60EF-4201-AA87-54103EEF594E");
                Type uiaClassType = System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(uiaobjGuid);
                Automation = (CUIAutomation)Activator.CreateInstance(uiaClassType);     
            }
        }

        /// <summary>
        /// Writes any XmlSerializer-compatible object without the XML declaration, and the empty
        /// namespace entry suppresses the default xsi and xsd namespace attributes. Null input or
        /// any serialization exception yields an empty string.
        /// </summary>
        public static string SerializeAutomationElementInfo(object uiaInfo)
        {
            if(uiaInfo == null)
            {
                return "";
            }
            
            string ret = "";
            try
            {
                using (var writer = new StringWriter())
                {
                    var settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    using (var xmlWriter = XmlWriter.Create(writer, settings))
                    {
                        var emptyNamespaces = new XmlSerializerNamespaces();
                        emptyNamespaces.Add(String.Empty, String.Empty);

                        var serializer = new XmlSerializer(uiaInfo.GetType());
                        serializer.Serialize(xmlWriter, uiaInfo, emptyNamespaces);

                        ret = writer.ToString();
                    }
                }
            }
            catch
            {
            }
            return ret;
        }
        
        /// <summary>
        /// Each property read sits in its own try block, so one failing COM call leaves only that
        /// field at its default ("", false or 0). CurrentHasKeyboardFocus and CurrentIsEnabled
        /// arrive as integers and become bool by comparison with 0.
        /// </summary>
        static private AutomationElementInfo GetElementInfo(IUIAutomationElement element)
        {
            if(null == element)
            {
                return null;
            }

            AutomationElementInfo info = new AutomationElementInfo();
            try
            {
                info.AutomationId = element.CurrentAutomationId;
            }
            catch{}
            try { info.ClassName = element.CurrentClassName; }
            catch { }
            try { info.Framework = element.CurrentFrameworkId; }
            catch { }
            try { info.HasKeyboardFocus = (0 != element.CurrentHasKeyboardFocus); }
            catch { }
            try { info.IsEnabled = (0 != element.CurrentIsEnabled); }
            catch { }
            try { info.LocalizedControlType = element.CurrentLocalizedControlType; }
            catch { }
            try { info.ControlType = element.CurrentControlType; }
            catch { }
            try { info.Name = element.CurrentName; }
            catch { }

            return info;
        }

        static private AutomationElementInfo GetFullElementInfoFromCache(IUIAutomationElement element, IntPtr extraParentHwnd)
        {
            if(null == element)
            {
                return null;
            }

            AutomationElementInfo info = GetElementInfo(element);
            // With no extra handle, the parent is the element's parent in the control view tree.
            // Only the immediate parent is filled, so info.Parent.Parent stays null.
            if(extraParentHwnd == IntPtr.Zero)
            {
                IUIAutomationElement parent = Automation.ControlViewWalker.GetParentElement(element);
                if (null != parent)
                {
                    info.Parent = GetElementInfo(parent);
                }
            }
            else
            {
                // Winform and other Uia framework's search can't reach the window
                IUIAutomationElement parent = Automation.ElementFromHandle(extraParentHwnd);
                info.Parent = GetElementInfo(parent);
            }

            return info;
        }

        /// <summary>
        /// Screen coordinates are passed to ElementFromPoint as a tagPOINT, and the element found
        /// there is described together with its parent.
        /// </summary>
        static public AutomationElementInfo GetAutomationElementInfoFromPoint(int x, int y, IntPtr extraParentHwnd)
        {
            // Get the UIA element from point  
            tagPOINT pt = new tagPOINT { x = x, y = y };
            return GetFullElementInfoFromCache(Automation.ElementFromPoint(pt), extraParentHwnd);
        }

        static public AutomationElementInfo GetAutomationElementInfoFromFocus(IntPtr extraParentHwnd)
        {
            return GetFullElementInfoFromCache(Automation.GetFocusedElement(), extraParentHwnd);
        }

        static public AutomationElementInfo GetAutomationElementInfoFromHandle(IntPtr hwnd, IntPtr extraParentHwnd)
        {
            IUIAutomationElement element = Automation.ElementFromHandle(hwnd);
            return GetFullElementInfoFromCache(element, extraParentHwnd);
        }

        /// <summary>
        /// Publishes the serialized collector as a change of the Value property from "" to the XML
        /// text; a serialization failure sends an empty string.
        /// </summary>
        static public void RaiseCustomAutomationEvent(UiaAccessibleObjectBase provider, ElementInfoCollector info)
		{
			string res = SerializeAutomationElementInfo(info);
			provider.RaiseAutomationPropertyChangedEvent(UIA.UIA.ValueValuePropertyId, "", res);
		}
		
		/// <summary>
		/// Convenience overload that first builds the ElementInfoCollector from its parts.
		/// </summary>
		static public void RaiseCustomAutomationEvent(UiaAccessibleObjectBase provider, int propId, string value, AutomationElementInfo info)
		{
			ElementInfoCollector customInfo = new ElementInfoCollector(propId, value, info);
			string res = SerializeAutomationElementInfo(customInfo);
			provider.RaiseAutomationPropertyChangedEvent(UIA.UIA.ValueValuePropertyId, "", res);
		}
    }
}
