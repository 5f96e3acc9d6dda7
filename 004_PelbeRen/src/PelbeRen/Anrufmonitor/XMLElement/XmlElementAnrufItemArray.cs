/*
 * List element "AnrListe" of "AI" call entries. UpdateDataArray hands the list to
 * CCommon.SortiereJungAltUndEntferneAelteste with limit 1000.
 */
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace PelbeRen.Anrufmonitor.XMLElement
{
	public class XmlElementAnrufItemArray : XmlElementValueList_ComplexData<XmlElementAnrufItem>
	{
		public XmlElementAnrufItemArray() : base(XmlElementAnrufItem.XMLName_Monitors, XmlElementAnrufItem.XMLName_MonitorItem)
		{
		}

		public void UpdateDataArray()
		{
			CCommon.SortiereJungAltUndEntferneAelteste<XmlElementAnrufItem>(GetList(), 1000);
		}
	}
}
