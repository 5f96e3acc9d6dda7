/*
 * Filters for lists of time entries: a period picker and check-box filters for hour type, site and
 * person. Each filter keeps a working selection. SaveState copies it and ResetFromSavedState puts
 * the copy back, and every user change calls SetFilterChanged. The site and person filters build
 * their entries in InitDataBk from the master data in CSeriennummernHelper.Current. List code asks
 * each filter through its Enthaelt method whether an entry passes.
 */
using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtBase.DocView
{
    /// <summary>Filter by period: one of the predefined ranges, "Alles" by default.</summary>
    public class CFilterItemView_Zeit : CFilterItemView
    {
        /// <summary>
        /// The array order is the picker order and m_Index indexes it, so index 0, Gesamt, is the
        /// default.
        /// </summary>
        static readonly CZeitbereich[] m_Auswahl =
        {
            CZeitbereich.Gesamt(), CZeitbereich.Heute(), CZeitbereich.Gestern(), CZeitbereich.DieseWoche(), CZeitbereich.LetzteWoche(),
            CZeitbereich.DieserMonat(), CZeitbereich.LetzterMonat(), CZeitbereich.DiesesJahr(), CZeitbereich.LetztesJahr()
        };
        /// <summary>
        /// Both start at 0, so an unsaved reset also returns to Gesamt.
        /// </summary>
        int m_Index, m_SavedIndex;

        public CFilterItemView_Zeit(PageBaseWithProgress _Parent) : base(_Parent, "Zeitraum") { }

        public bool Enthaelt(T_Datum Datum) { return m_Auswahl[m_Index].Enthaelt(Datum); }

        public override View CreateContent()
        {
            var Picker = new Picker { ItemsSource = m_Auswahl.Select(z => z.m_Text).ToList(), SelectedIndex = m_Index };
            Picker.SelectedIndexChanged += (s, e) =>
            {
                // SelectedIndex is -1 while nothing is selected. That value and a reselection of
                // the current index are ignored, so no needless filter change is raised.
                if (Picker.SelectedIndex >= 0 && Picker.SelectedIndex != m_Index)
                {
                    m_Index = Picker.SelectedIndex;
                    SetFilterChanged();
                }
            };
            return Picker;
        }

        public override void SaveState() { m_SavedIndex = m_Index; }
        public override void ResetFromSavedState() { m_Index = m_SavedIndex; }
    }

    /// <summary>
    /// A filter that offers entries by key as check boxes; with nothing checked it lets everything
    /// pass.
    /// </summary>
    public abstract class CFilterItemView_AuswahlBase<TKey> : CFilterItemView
    {
        /// <summary>
        /// Key and display text per offered entry. The list order is the order of the check boxes.
        /// </summary>
        protected List<KeyValuePair<TKey, string>> m_Eintraege = new List<KeyValuePair<TKey, string>>();
        /// <summary>
        /// Checked keys. An empty set means the filter does not restrict anything.
        /// </summary>
        public HashSet<TKey> m_Gewaehlt = new HashSet<TKey>();
        HashSet<TKey> m_Saved = new HashSet<TKey>();
        StackLayout m_View;

        protected CFilterItemView_AuswahlBase(PageBaseWithProgress _Parent, string _Title) : base(_Parent, _Title) { }

        public override View CreateContent()
        {
            m_View = new StackLayout { Spacing = 0 };
            UpdateUI();
            return m_View;
        }

        public override void UpdateUI()
        {
            // Does nothing until CreateContent has made the layout. After that, every call
            // rebuilds all check boxes from m_Gewaehlt.
            if (m_View == null)
                return;
            m_View.Children.Clear();
            if (m_Eintraege.Count == 0)
                m_View.Children.Add(CCommon.CreateTextLabel("keine Einträge"));
            foreach (var Eintrag in m_Eintraege)
            {
                var Check = new CheckBox { IsChecked = m_Gewaehlt.Contains(Eintrag.Key) };
                // Copies the key into a local so that each handler adds or removes its own entry's
                // key.
                TKey Key = Eintrag.Key;
                Check.CheckedChanged += (s, e) =>
                {
                    if (e.Value) m_Gewaehlt.Add(Key); else m_Gewaehlt.Remove(Key);
                    SetFilterChanged();
                };
                m_View.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { Check, CCommon.CreateTextLabel(Eintrag.Value) } });
            }
        }

        /// <summary>
        /// A copy, so later clicks on the check boxes cannot change the saved selection.
        /// </summary>
        public override void SaveState() { m_Saved = new HashSet<TKey>(m_Gewaehlt); }
        /// <summary>
        /// Restores a fresh copy, so the saved set stays unchanged for the next reset.
        /// </summary>
        public override void ResetFromSavedState() { m_Gewaehlt = new HashSet<TKey>(m_Saved); }

        /// <summary>
        /// An entry passes when none of its keys is offered here, nothing is checked, or one of its
        /// keys is checked.
        /// </summary>
        protected bool EnthaeltKeys(IEnumerable<TKey> Keys)
        {
            // Keeps only the keys this filter offers. Example: entries 1 and 2 are offered and 2
            // is checked. An entry with keys [2, 7] keeps [2] and passes. An entry with [1] keeps
            // [1] and fails. An entry with [5] keeps nothing and passes, leaving it to the other
            // filter of the pair.
            var Eigene = Keys.Where(k => m_Eintraege.Any(e => EqualityComparer<TKey>.Default.Equals(e.Key, k))).ToList();
            if (Eigene.Count == 0 || m_Gewaehlt.Count == 0)
                return true;
            return Eigene.Any(k => m_Gewaehlt.Contains(k));
        }
    }

    /// <summary>Filter by hour type (with the ZWG flag).</summary>
    public class CFilterItemView_Stundenart : CFilterItemView_AuswahlBase<string>
    {
        public CFilterItemView_Stundenart(PageBaseWithProgress _Parent) : base(_Parent, "Stundenart")
        {
            foreach (CStundenartMitZWG s in CStundenartMitZWGArray.Current)
                m_Eintraege.Add(new KeyValuePair<string, string>(Key(s.m_StundenArt, s.m_IstNeuZWG), s.GetText()));
        }

        /// <summary>
        /// Example: hour type 3 gives "3Z" with the ZWG flag and "3" without it, so each
        /// combination is its own check box.
        /// </summary>
        static string Key(int Stundenart, bool IstNeuZWG) { return Stundenart + (IstNeuZWG ? "Z" : ""); }

        public bool Enthaelt(int Stundenart, bool IstNeuZWG)
        {
            // Unlike EnthaeltKeys, a key that is not offered here fails as soon as anything is
            // checked.
            return m_Gewaehlt.Count == 0 || m_Gewaehlt.Contains(Key(Stundenart, IstNeuZWG));
        }
    }

    /// <summary>Filter by site, for the active or the inactive sites of the master data.</summary>
    public class CFilterItemView_Baustelle : CFilterItemView_AuswahlBase<int>
    {
        readonly bool m_bAktiv;

        public CFilterItemView_Baustelle(PageBaseWithProgress _Parent, bool _bAktiv) : base(_Parent, _bAktiv ? "Baustellen aktiv" : "Baustellen inaktiv")
        {
            m_bAktiv = _bAktiv;
        }

        /// <summary>
        /// Marks the filter as one whose entries come from InitDataBk rather than the constructor.
        /// </summary>
        public override bool NeedsDataProcessingInBackground() { return true; }

        public override void InitDataBk()
        {
            // Replaces the whole entry list, keeping only the sites whose active flag equals
            // m_bAktiv. The key is the site ID and the text is its cost-centre text.
            m_Eintraege = CSeriennummernHelper.Current.m_BaustellenDoc.m_Daten.GetList()
                .Where(b => b.m_XmlIstAktiv.Value == m_bAktiv)
                .Select(b => new KeyValuePair<int, string>(b.m_XmlID.Value, b.m_strItemKstStelle)).ToList();
        }

        /// <summary>
        /// A time entry has exactly one site, so a single key is tested.
        /// </summary>
        public bool Enthaelt(XmlElementZeitItemBase Item) { return EnthaeltKeys(new[] { Item.m_XmlBaustellenID.Value }); }
    }

    /// <summary>
    /// Filter by person, for the staff employed today (aktiv) or not; keys are "M" or "A" plus the
    /// ID, as workers and employees have their own IDs.
    /// </summary>
    public class CFilterItemView_Mitarbeiter : CFilterItemView_AuswahlBase<string>
    {
        readonly bool m_bAktiv;

        public CFilterItemView_Mitarbeiter(PageBaseWithProgress _Parent, bool _bAktiv) : base(_Parent, _bAktiv ? "Mitarbeiter aktiv" : "Mitarbeiter inaktiv")
        {
            m_bAktiv = _bAktiv;
        }

        /// <summary>
        /// Example: employee 12 gives "A12" and worker 12 gives "M12", so equal IDs of the two
        /// groups stay apart.
        /// </summary>
        static string Key(XMLElementNutzer n) { return (n.m_XmlIstAngestellter.Value ? "A" : "M") + n.m_XmlID.Value; }

        public override bool NeedsDataProcessingInBackground() { return true; }

        public override void InitDataBk()
        {
            m_Eintraege = CSeriennummernHelper.Current.m_NutzerDoc.m_Daten.GetList()
                .Where(n => n.IstHeuteAngestellt(false) == m_bAktiv)
                .Select(n => new KeyValuePair<string, string>(Key(n), n.GetName())).ToList();
        }

        public bool Enthaelt(XmlElementZeitItemBase Item)
        {
            // Builds the keys with the same prefixes as Key. An entry with several people passes
            // if any of its offered people is checked.
            return EnthaeltKeys(Item.m_XmlMitarbeiterIDArray.GetList().Select(id => "M" + id)
                .Concat(Item.m_XmlAngestelltenIDArray.GetList().Select(id => "A" + id)));
        }
    }
}
