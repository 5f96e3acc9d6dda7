/*
 * Read-only view of booked machines. The constructor starts from an empty CBautagebuchDoc and
 * fills its machine consumption list, copying each CGebuchteMaschine's booked quantity as the
 * demand, plus its name and unit. KannEditieren returns false, and the page title is fixed.
 */
using System;
using System.Collections.Generic;
using PelbeRen.FotoDoku;
using PelbeRen.FotoDoku.Base;
using Xamarin.Forms;
using LibAuftrag.Base;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;

namespace LibAuftrag.Pages
{
    class PageMaschinenGebucht : CBautagebuchMaschinenView
    {
        internal PageMaschinenGebucht(List<CGebuchteMaschine> GebuchteMaschine) : base(new CBautagebuchDoc())
        {
            foreach (CGebuchteMaschine ich in GebuchteMaschine)
            {
                XmlElementVerbrauchteMaschine Maschine = new XmlElementVerbrauchteMaschine();
                Maschine.m_XmlBedarf.Value = ich.m_GebuchteMenge;
                Maschine.m_XmlBezeichnung.Value = ich.m_Bezeichnung;
                Maschine.m_XmlEinheit.Value = ich.m_Einheit;
                m_BautagebuchDoc.m_MaschinenVerbrauch.GetList().Add(Maschine);
            }
        }

        public override Boolean KannEditieren()
        {
            return false;
        }

        public override String GetPageTitle()
        {
            return "Maschinen gebucht";
        }
    }
}
