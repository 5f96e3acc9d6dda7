/*
 * Offers a list of customers for choice in a tab. Each CKundeDirekt wraps one customer with a
 * selection flag that starts true. The tab builds one row per entry, with a switch bound to that
 * flag, so the flags are its only output. It never asks for data and always reports its data as
 * complete.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.Kunden.XMLElement
{
    /// <summary>A customer offered for choice; chosen ones are taken over.</summary>
    public class CKundeDirekt
    {
        public XmlElementKunde m_Kunde;
        /// <summary>
        /// Starts true, so a customer counts as chosen unless the user switches it off.
        /// </summary>
        public bool m_bKundeAusgewaehlt = true;

        public CKundeDirekt(XmlElementKunde _Kunde)
        {
            m_Kunde = _Kunde;
        }
    }

    /// <summary>
    /// A tab with the customers of m_Data, each with a switch for choosing it (all chosen at first).
    /// </summary>
    public class CTabHeaderCtrlItem_KundenDirekt : CTabHeaderCtrlItem
    {
        protected PageBaseWithProgress m_Parent;
        public List<CKundeDirekt> m_Data = new List<CKundeDirekt>();
        readonly StackLayout m_Liste = new StackLayout();

        public CTabHeaderCtrlItem_KundenDirekt(PageBaseWithProgress _Parent) : base("Kunden", null)
        {
            m_Parent = _Parent;
            // The rows are added to m_Liste in OnShow; the ScrollView keeps long lists reachable.
            m_Content = new ScrollView { Content = m_Liste };
        }

        public override void OnShow()
        {
            base.OnShow();
            // The rows are rebuilt from m_Data on every show, so showing again neither duplicates
            // rows nor misses a changed m_Data. Switch states come from the flags, not from the
            // old controls.
            m_Liste.Children.Clear();
            foreach (CKundeDirekt Kunde in m_Data)
            {
                Switch s = new Switch { IsToggled = Kunde.m_bKundeAusgewaehlt };
                // foreach gives each iteration its own Kunde, so every switch writes to its own
                // entry.
                s.Toggled += (o, e) => { Kunde.m_bKundeAusgewaehlt = e.Value; };
                m_Liste.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { s, CCommon.CreateLabel(Kunde.m_Kunde.m_XmlName.Value) } });
            }
        }

        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        /// <summary>
        /// The tab needs no loading and has nothing to check, so it never holds up the step with an
        /// error message.
        /// </summary>
        public bool NeedData()
        {
            return false;
        }

        public bool HasData(out string Fehlermeldung)
        {
            Fehlermeldung = "";
            return true;
        }
    }
}
