/*
 * XML element, named "IT" by default, that contains the list of single foto-doku items as "SIT",
 * the same layout CMFDokuDoc uses. FindIndex scans the list linearly with IsEqual and returns the
 * first matching position, or -1. CalcSizeDoku adds up the item sizes of a given element, giving 0
 * for an empty list.
 */
using ObbeNex.XMLHelper;
using ObbeNex.Base;

namespace ObbeNex.AlmeNo
{
	public class XmlElement_ReSyncVonPC_FotoDokuItem : XmlElementComplexData
	{
		public XmlElementValueList_ComplexData<XmlElement_ReSyncVonPC_FotoDoku_SingleItem> m_XmlSingleItemArray = new
			XmlElementValueList_ComplexData<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>("SIT");

		public XmlElement_ReSyncVonPC_FotoDokuItem(string _Name = "IT") : base(_Name)
		{
		}

		protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
		{
			AddXmlElement(m_XmlSingleItemArray);
		}

		public int FindIndex(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
		{
			for (int i = 0; i < m_XmlSingleItemArray.GetList().Count; ++i)
			{
				XmlElement_ReSyncVonPC_FotoDoku_SingleItem Single = m_XmlSingleItemArray.GetList()[i];
				if (Single.IsEqual(Item))
				{
					return i;
				}
			}
			return -1;
		}

		private static long CalcSizeDoku(XmlElement_ReSyncVonPC_FotoDokuItem Doku)
		{
			long Size = 0;
			foreach (XmlElement_ReSyncVonPC_FotoDoku_SingleItem ei in Doku.m_XmlSingleItemArray.GetList())
				Size += ei.CalcSizeDokuItem();
			return Size;
		}
	}
}
