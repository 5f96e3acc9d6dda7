/*
 * Read-only view of booked material. The constructor starts from an empty CBautagebuchDoc and
 * fills its material consumption list, copying each CGebuchtesMaterial's booked quantity, article
 * number, both short texts and unit. KannEditieren returns false, and the page title is fixed.
 */
using System;
using System.Collections.Generic;
using PelbeRen.FotoDoku;
using PelbeRen.FotoDoku.Base;
using Xamarin.Forms;
using LibAuftrag.Base;
using LibAuftrag.DocView;

namespace LibAuftrag.Pages
{
    class PageMaterialGebucht : CBautagebuchMaterialView
    {
        internal PageMaterialGebucht(List<CGebuchtesMaterial> GebuchtesMaterial) : base( new CBautagebuchDoc() )
        {

            foreach( CGebuchtesMaterial ich in GebuchtesMaterial )
            {
                XMLElement.XmlElementVerbrauchtesMaterial Verbrauch = new XMLElement.XmlElementVerbrauchtesMaterial();
                Verbrauch.m_XmlVerbrauchteMenge.Value = ich.m_GebuchteMenge;
                 Verbrauch.m_XmlArtikelnummer.Value= ich.m_Artikelnummer;
                Verbrauch.m_XmlKurztext1.Value = ich.m_Kurztext1;
                Verbrauch.m_XmlKurztext2.Value = ich.m_Kurztext2;
                Verbrauch.m_XmlMasseinheit.Value = ich.m_Masseinheit;
                m_BautagebuchDoc.m_MaterialVerbrauch.GetList().Add(Verbrauch);
            }
       }

        public override Boolean KannEditieren()
        {
            return false;
        }

        public override String GetPageTitle()
        {
            return "Material gebucht";
        }
    }
}
