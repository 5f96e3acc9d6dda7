/*
 * Groups six XML elements (m_FotoDoku, the string lists m_XmlNotizen and m_XmlInterneNotizen, and
 * the m_StdZettel, m_MaterialVerbrauch and m_MaschinenVerbrauch arrays) as one value set. It
 * registers them in a fixed order with either an XmlElementRoot or an XmlElementComplexData,
 * through a small forwarding helper. CRegiebuchWerte wraps one such set as a complex XML element
 * and re-registers it whenever its base class prepares for load or save. HabeEingabe reports
 * whether any of the six lists holds an entry.
 */
using ObbeNex.AlmeNo;
using LibAuftrag.XMLElement;
using ObbeNex.XMLHelper;
using System;

namespace LibAuftrag.DocView
{
	internal class CAddXmlElementHelper
	{
		XmlElementRoot m_Root;
		XmlElementComplexData m_ComplexData;
		internal CAddXmlElementHelper(XmlElementRoot _Root) :
			this(_Root, null)
		{	
		}
		internal CAddXmlElementHelper(XmlElementComplexData _ComplexData) :
			this(null, _ComplexData)
		{
		}
		/// <summary>
		/// When both targets are given, only _Root receives elements, because AddXmlElement checks
		/// it first.
		/// </summary>
		internal CAddXmlElementHelper(XmlElementRoot _Root, XmlElementComplexData _ComplexData)
		{
			m_Root = _Root;
			m_ComplexData = _ComplexData;
		}
		/// <summary>
		/// If both targets are null, the element is dropped without an error.
		/// </summary>
		internal void AddXmlElement(XmlElementDataBase Data)
		{
			if (m_Root != null)
			{
				m_Root.AddXmlElement(Data);
			}
			else if (m_ComplexData != null)
			{
				m_ComplexData.AddXmlElement(Data);
			}
		}
	}
	public class CBautagebuchRegieWerteBase
	{
		const string XMLName_MFBautagebuch_NOTIZEN = "TXT";
		internal XmlElementValueList_String m_XmlNotizen = new XmlElementValueList_String(XMLName_MFBautagebuch_NOTIZEN, "");
		const string XMLName_MFBautagebuch_INTERNA = "INT";
		internal XmlElementValueList_String m_XmlInterneNotizen = new XmlElementValueList_String(XMLName_MFBautagebuch_INTERNA, "");
		const string XMLName_MFBautagebuch_FotoDoku = "FD";
		internal XmlElement_Bautagebuch_FotoDoku m_FotoDoku = new XmlElement_Bautagebuch_FotoDoku(XMLName_MFBautagebuch_FotoDoku);
		internal XmlElementBtbStdZettelItemArray m_StdZettel = new XmlElementBtbStdZettelItemArray();
		internal XmlElementVerbrauchtesMaterialArray m_MaterialVerbrauch = new XmlElementVerbrauchtesMaterialArray();
		internal XmlElementVerbrauchteMaschinenArray m_MaschinenVerbrauch = new XmlElementVerbrauchteMaschinenArray();
		
		internal CBautagebuchRegieWerteBase()
		{		
		}
		internal void AddXmlElemente(XmlElementRoot Root)
		{
			AddXmlElemente(new CAddXmlElementHelper(Root));
		}
		internal void AddXmlElemente(XmlElementComplexData ComplexData)
		{
			AddXmlElemente(new CAddXmlElementHelper(ComplexData));
		}
		/// <summary>
		/// Both public overloads end here, so a root and a complex data container receive the same
		/// six elements in the same sequence.
		/// </summary>
		void AddXmlElemente(CAddXmlElementHelper Root)
		{
			Root.AddXmlElement(m_FotoDoku);
			Root.AddXmlElement(m_XmlNotizen);
			Root.AddXmlElement(m_XmlInterneNotizen);

			Root.AddXmlElement(m_StdZettel);
			Root.AddXmlElement(m_MaterialVerbrauch);
			Root.AddXmlElement(m_MaschinenVerbrauch);
		}
		/// <summary>
		/// Returns true at the first non-empty list and false only when all six are empty; for
		/// m_FotoDoku the count of its inner m_XmlSingleItemArray is tested.
		/// </summary>
		internal bool HabeEingabe()
		{
			if (m_FotoDoku.m_XmlSingleItemArray.GetList().Count > 0)
			{
				return true;
			}
			if (m_XmlNotizen.GetList().Count > 0)
			{
				return true;
			}
			if (m_XmlInterneNotizen.GetList().Count > 0)
			{
				return true;
			}
			if (m_StdZettel.GetList().Count > 0)
			{
				return true;
			}
			if (m_MaterialVerbrauch.GetList().Count > 0)
			{
				return true;
			}
			if (m_MaschinenVerbrauch.GetList().Count > 0)
			{
				return true;
			}

			return false;
		}
	}
	internal class CRegiebuchWerte : XmlElementComplexData
	{
		internal CBautagebuchRegieWerteBase m_Werte = new CBautagebuchRegieWerteBase();
		public CRegiebuchWerte(string _Name) :
			base(_Name)
		{
		}
		/// <summary>
		/// bSave and Version are ignored: the same six elements are added for every load and every
		/// save.
		/// </summary>
		protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
		{
			m_Werte.AddXmlElemente(this);
		}
	}

}
