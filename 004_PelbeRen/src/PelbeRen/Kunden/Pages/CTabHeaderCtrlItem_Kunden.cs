/*
 * Offers two read-only tabs, one listing a customer's contact persons and one listing a set of
 * customers, each as one name label per entry inside a scroll view. Both tabs build their content
 * in the constructor, not when the tab is first entered.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using PelbeRen.Dokument.XMLElement;
using PelbeRen.Kunden.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Kunden.Pages
{
    /// <summary>The chosen contact persons, by name.</summary>
    public class CTabHeaderCtrlItem_KundeAnsprechpartner : CTabHeaderCtrlItem
    {
        public CTabHeaderCtrlItem_KundeAnsprechpartner(PageBaseWithProgress _Parent, XmlElementKunde Kunde) : base("Ansprechpartner", null)
        {
            m_ParentContentPage = _Parent;
            StackLayout s = new StackLayout();
            // The names appear in list order, and an empty list gives an empty tab.
            foreach (XmlElementAnsprechpartner ap in Kunde.m_XmlAPArray.GetList())
                s.Children.Add(CCommon.CreateTextLabel(ap.m_XmlName.Value));
            m_Content = new ScrollView { Content = s };
        }
    }

    /// <summary>The customers of an entry, by name.</summary>
    public class CTabHeaderCtrlItem_Content_ExterneKunden : CTabHeaderCtrlItem
    {
        public CTabHeaderCtrlItem_Content_ExterneKunden(PageBaseWithProgress _Parent, XmlElementValueList_ComplexData<XmlElementKunde> Kunden) : base("Kunden", null)
        {
            m_ParentContentPage = _Parent;
            StackLayout s = new StackLayout();
            // Only the names are shown, with one label per customer in list order.
            foreach (XmlElementKunde k in Kunden.GetList())
                s.Children.Add(CCommon.CreateTextLabel(k.m_XmlName.Value));
            m_Content = new ScrollView { Content = s };
        }
    }
}
