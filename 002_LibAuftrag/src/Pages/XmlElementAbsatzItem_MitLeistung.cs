/*
 * Row types for the Leistungen list. XmlElementAbsatzItem_MitLeistung attaches a Leistung and a
 * time flag to a paragraph item, and CAbsatzTextZeile_MitFarbe draws both text sides in one given
 * colour. The checkbox variant binds a checkbox to the erledigt flag of a Leistung short text. On
 * a change it updates the owning PageLeistungen's counters, info text, shortcut menu, selection
 * and the Bautagebuch modified state.
 */
using System;
using System.Linq;
using LibAuftrag.XMLElement;
using PelbeRen.Dokument.XMLElement;
using ObbeNex.Base;
using Xamarin.Forms;
using SkiaSharp;
using ObbeNex.Controls;
using PelbeRen.Dokument.DocView;

namespace LibAuftrag.Pages
{
	class XmlElementAbsatzItem_MitLeistung : XmlElementAbsatzItem
    {
		internal XmlElementSingleLeistung m_Leistung;
        internal bool m_bMitZeitbedarf;

		public XmlElementAbsatzItem_MitLeistung(XmlElementSingleLeistung _Leistung, bool _bMitZeitbedarf)
		{
			m_Leistung = _Leistung;
            m_bMitZeitbedarf = _bMitZeitbedarf;
		}
	}

    class CAbsatzTextZeile_MitFarbe : CAbsatzTextZeile
    {
        Color m_Clr;

        public CAbsatzTextZeile_MitFarbe(Color _Clr, string _ZeilenTextLeft, string _ZeilenTextRight, XmlElementAbsatzItem_MitLeistung _AbsatzMitLeistung) : base(_ZeilenTextLeft, _ZeilenTextRight, _AbsatzMitLeistung)
        {
            m_Clr = _Clr;
        }

        protected override Color GetTxtColorLeft()
        {
            return m_Clr;
        }

        protected override Color GetTxtColorRight()
        {
            return m_Clr;
        }
    }

    class CAbsatzTextZeile_MitFarbeUndCheckbox : CAbsatzTextZeile_MitFarbe
    {
        PageLeistungen m_Parent;
        XmlElementAbsatzItem_MitLeistung m_AbsatzMitLeistung;
        XmlElementLeistungsKurztext m_LeistungsKurztextData;
        public CAbsatzTextZeile_MitFarbeUndCheckbox(PageLeistungen _Parent, Color _Clr, string _ZeilenTextLeft, string _ZeilenTextRight, XmlElementAbsatzItem_MitLeistung _AbsatzMitLeistung, XmlElementLeistungsKurztext _LeistungsKurztextData) : base(_Clr, _ZeilenTextLeft, _ZeilenTextRight, _AbsatzMitLeistung)
        {
            m_Parent = _Parent;
            m_AbsatzMitLeistung = _AbsatzMitLeistung;
            m_LeistungsKurztextData = _LeistungsKurztextData;
        }

        protected override bool GetIsChecked()
        {
            // A row without short text data reports unchecked.
            if (m_LeistungsKurztextData == null) return false;
            return m_LeistungsKurztextData.m_XmlLeistungErledigt.Value;
        }

        protected override bool GetIsCheckboxVisible()
        {
            // The checkbox shows only when the page enables checkboxes and the row has short text
            // data.
            if (!m_Parent.m_bShowCheckboxes) return false;
            return m_LeistungsKurztextData != null;
        }
        protected override bool GetIsCheckboxEnabled()
        {
            // When the page is abgeschlossen the checkbox stays visible but cannot be changed.
            return !m_Parent.m_bAbgeschlossen;
        }
        protected override void OnCheckedChanged(bool bNewValue)
        {
            // The Leistung is added to m_ImmerAnzeigen before the abgeschlossen check, so this
            // happens even when no value changes. The Contains check keeps the entry from being
            // added twice.
            if (!m_Parent.m_ImmerAnzeigen.Contains(m_AbsatzMitLeistung.m_Leistung))
            {
                m_Parent.m_ImmerAnzeigen.Add(m_AbsatzMitLeistung.m_Leistung);
            }
            if (!m_Parent.m_bAbgeschlossen)
            {
                // Only a real change is applied, so repeated events with the same value leave the
                // counters untouched.
                if (m_LeistungsKurztextData != null && (m_LeistungsKurztextData.m_XmlLeistungErledigt.Value != bNewValue))
                {
                    m_LeistungsKurztextData.m_XmlLeistungErledigt.Value = bNewValue;
                    if (bNewValue)
                    {
                        // The two counters move in opposite directions, so their sum stays
                        // constant.
                        m_Parent.m_ErledigteEintraege++;
                        m_Parent.m_UnerledigteEintraege--;
                    }
                    else
                    {
                        m_Parent.m_ErledigteEintraege--;
                        m_Parent.m_UnerledigteEintraege++;
                    }
                    m_Parent.UpdateErledigtInformationText();
                    m_Parent.UpdateShortcutMenu();
                    // Selects this row in the page's list after the change.
                    m_Parent.m_ListView.SelectedItem = this;
                    // Marks the Bautagebuch as modified so the new erledigt value is treated as an
                    // unsaved change.
                    m_Parent.m_BtbView.m_Bautagebuch.SetModified(true);
                }
            }
        }
    }
}
