/*
 * Personnel selection tabs for editing the people on an order: construction managers, workers and
 * a foreman. The shared base loads every user employed today into a selectable list. Each subclass
 * supplies the names that should be preselected, taken either from the order's personnel data or,
 * when the order comes from the construction planner, from its resource list. The base then checks
 * the selection against the single or multi mode and the empty rule. HasChanged compares the
 * selection with a fresh preselection, and the two InitUpdateDataDoc overloads write the chosen
 * names into a string list or a single string value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



using ObbeNex;
using ObbeNex.Controls;
using ObbeNex.Base;

using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.Nutzer.XMLElement;

using LibAuftrag.XMLElement;
using Tab = LibAuftrag.Tab;
using LibAuftrag.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using ObbeNex.XMLHelper;
using ObbeNex.Pages;

namespace LibAuftrag.Tab
{
    //===============================================================================================
    //===============================================================================================
    internal abstract class CTabHeaderCtrlItem_EditMitAng_Base : ObbeNex.Controls.CTabHeaderCtrlItem_ListViewForSelection<CGewaehlterMitarbeiter>, ITabbedDialogBaseTab
    {
        /// <summary>
        /// Owning input view. The three properties below walk through it on every access, down to
        /// the order view, the order document and its planner link.
        /// </summary>
        protected Pages.CEditMitAng_EingabeView   m_ParentEingabeView;
        /// <summary>
        /// When true, an empty selection is accepted by AcceptAuswahl and by both InitUpdateDataDoc
        /// overloads.
        /// </summary>
        protected bool                              m_bEnableEmptyAuswahl;
        /// <summary>
        /// Passed to IstHeuteAngestellt while loading users. Only the worker tab sets it to true,
        /// in its constructor.
        /// </summary>
        protected bool                              m_bAuswahlFuerZeiteingabe;

        internal DocView.CMFAuftragView             m_MFAuftragView            { get { return m_ParentEingabeView.m_PageShowPersonal.m_MFAuftragView; } }
        internal DocView.CMFAuftragDoc              m_MFAuftrag                { get { return m_ParentEingabeView.m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag; } }
        /// <summary>
        /// Null when the order was not opened via the planner. Subclasses use this to choose
        /// between planner resources and order personnel.
        /// </summary>
        internal XmlElementBstPlaner                m_ViaBstPlaner             { get { return m_ParentEingabeView.m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner; } }

        //===========================================================================================
        internal CTabHeaderCtrlItem_EditMitAng_Base(Pages.CEditMitAng_EingabeView _Parent, string _Title, bool _bModeMultiSelection, bool _bEnableEmptyAuswahl)
           : base(_Parent, _Title, null)
		{
            m_ParentEingabeView = _Parent;
            // m_bModeMultiSelection belongs to the base list tab and controls whether more than
            // one entry may be selected.
            m_bModeMultiSelection = _bModeMultiSelection;
            m_bEnableEmptyAuswahl = _bEnableEmptyAuswahl;
        }

        //===========================================================================================
        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        //===========================================================================================
        public virtual bool NeedData()
        {
            return true;
        }

        //===========================================================================================
        protected override CSuccessResult LoadDataInBK(List<CGewaehlterMitarbeiter> Result)
        {
            // Takes every user from the current user document and keeps only those employed today,
            // using the time-entry flag as the filter.
            foreach (XMLElementNutzer M in PelbeRen.ZeitmgmtBase.Base.CSeriennummernHelper.Current.m_NutzerDoc.m_Daten.GetList())
            {
                if (M.IstHeuteAngestellt(m_bAuswahlFuerZeiteingabe))
                {
                    // Every item shares the tab's selection label.
                    Result.Add(new CGewaehlterMitarbeiter(M, m_LabelCurrentSelections));
                }
            }

            // The preselection is gathered by the subclass override, so it reflects the order or
            // planner data at load time.
            List<string> PreSelArray = new List<string>();
            GetVorselektierteNutzer(PreSelArray);
            SetInitialeSelection(PreSelArray);

            return CSuccessResult.OK();
        }

        //===========================================================================================
        private bool AcceptAuswahl(List<CGewaehlterMitarbeiter> Sel)
        {
            // Checks the empty case first. For example, the construction manager tab with 0
            // selected returns true here. The foreman tab with 0 selected falls through to the
            // next check.
            if (m_bEnableEmptyAuswahl && Sel.Count == 0)
                return true;

            // In single mode exactly one is needed. For the foreman tab, 0 or 2 selected returns
            // false and 1 returns true. In multi mode any count passes.
            if (!m_bModeMultiSelection && Sel.Count != 1)
                return false;

            return true;
        }

        //===========================================================================================
        // Diese Page kann verlassen werden.
        public override Task<CSuccessResult> CanLeave()
        {
            // A null selection is treated like an invalid one. The error names the tab by its
            // title.
            List<CGewaehlterMitarbeiter> Sel = GetSelectedItems();
            if (Sel == null || !AcceptAuswahl(Sel))
            {
                return Task.FromResult(CSuccessResult.Fehler($"Bitte \"{m_Title}\" wählen"));
            }

            return Task.FromResult(CSuccessResult.OK());
        }

        //===========================================
        protected abstract void GetVorselektierteNutzer(List<string> PreSelArray);

        //===========================================
        protected void GetVorselektierteNutzer(List<string> PreSelArray, XmlElementBstPlanerResourceList XmlPlanerResourceListe, bool bSelectOnlyVorarbeiter)
        {
            foreach (XmlElementBstPlanerResource R in XmlPlanerResourceListe.GetList())
            {
                if ((R.m_XmlTyp.Value == 1) || (R.m_XmlTyp.Value == 2))    // Mitarbeiter oder Fremdmitarbeiter
                {
                    if (!bSelectOnlyVorarbeiter || R.m_XmlIstVorarbeiter.Value)
                    {
                        // Names are compared later with item texts, so this display name is what
                        // links a resource to a list entry.
                        string Name = R.GetMitarbeiterAngestelltenName();
                        PreSelArray.Add(Name);
                    }
                }
            }
        }
        //===========================================
        protected void AddNutzer(List<string> PreSelArray, XmlElementSinglePerson Person)
        {
            if (Person.m_XmlMitarbeiter.Value >= 0)
            {
                PreSelArray.Add(CSeriennummernHelper.Current.GetMitarbeiterZuID(Person.m_XmlMitarbeiter.Value));
            }
            else if (Person.m_XmlAngestellter.Value >= 0)
            {
                PreSelArray.Add(CSeriennummernHelper.Current.GetAngestelltenZuID(Person.m_XmlAngestellter.Value));
            }
        }
        //===========================================
        protected void GetVorselektierteNutzer(List<string> PreSelArray, XmlElementSinglePersonArray XmlPersonalArray)
        {
            foreach (XmlElementSinglePerson Person in XmlPersonalArray.GetList())
            {
                AddNutzer(PreSelArray, Person);
            }
        }


        //===========================================
        internal virtual bool HasChanged()
        {
            // Rebuilds the preselection from the current data instead of caching it, so a change
            // means a difference from what the data holds now.
            List<string> PreSelArray = new List<string>();
            GetVorselektierteNutzer(PreSelArray);

            List<CGewaehlterMitarbeiter> SelArray = GetSelectedItems();
            // Order does not matter. Counts must match and every selected text must appear in the
            // preselection. For example, pre [A,B] against selected [B,A] is unchanged, and pre
            // [A,B] against [A,C] is changed.
            if (PreSelArray.Count != SelArray.Count)
                return true;

            foreach (CGewaehlterMitarbeiter M in SelArray)
            {
                if (!PreSelArray.Contains(M.GetText()))
                    return true;
            }

            return false;
        }

        //===========================================
        internal ObbeNex.Base.CSuccessResult InitUpdateDataDoc(XmlElementValueList_String XmlNeueDaten)
        {
            // Appends to whatever XmlNeueDaten already holds. An empty selection fails only when
            // empty is not allowed.
            List<CGewaehlterMitarbeiter> SelArray = GetSelectedItems();
            if (SelArray.Count == 0 && !m_bEnableEmptyAuswahl)
                return CSuccessResult.Fehler(m_Title + ": Bitte Selektion prüfen.");

            foreach (CGewaehlterMitarbeiter M in SelArray)
            {
                XmlNeueDaten.GetList().Add(M.GetText());
            }

            return CSuccessResult.OK();
        }

        //===========================================
        internal ObbeNex.Base.CSuccessResult InitUpdateDataDoc(ObbeNex.XMLHelper.XmlElementDataValueString XmlNeueDaten)
        {
            // Single-value variant. Empty and allowed writes "". Exactly one writes its text.
            // Anything else is an error, for example 2 selected or 0 when empty is not allowed. On
            // error the value is left untouched.
            List<CGewaehlterMitarbeiter> SelArray = GetSelectedItems();
            if (SelArray.Count == 0 && m_bEnableEmptyAuswahl)
            {
                XmlNeueDaten.Value = "";
                return CSuccessResult.OK();
            }

            if (SelArray.Count == 1)
            {
                XmlNeueDaten.Value = SelArray[0].GetText();
                return CSuccessResult.OK();
            }

            return CSuccessResult.Fehler(m_Title + ": Bitte Selektion prüfen.");
        }
    }

    //===============================================================================================
    //===============================================================================================
    internal class CTabHeaderCtrlItem_EditMitAng_Bauleiter : CTabHeaderCtrlItem_EditMitAng_Base
    {
        /// <summary>
        /// Multi selection, and empty is allowed.
        /// </summary>
        internal CTabHeaderCtrlItem_EditMitAng_Bauleiter(Pages.CEditMitAng_EingabeView _Parent)
            : base(_Parent, "Bauleiter", true, true)
		{
        }

        protected override void GetVorselektierteNutzer(List<string> PreSelArray)
        {
            // Always reads the order's construction manager list, even when the order comes from
            // the planner.
            GetVorselektierteNutzer(PreSelArray, m_MFAuftrag.m_Data.m_Personal.m_XmlBauleiter);
        }

        internal override bool HasChanged()
        {
            // A hidden tab never reports a change, so its data does not trigger an update.
            if (!IsVisible())
                return false;
            return base.HasChanged();
        }
        //===========================================================================================
        public override bool IsVisible()
        {
            // nicht anzeigen, wenn via BstPlaner nur dieser Eintrag bearbeitet wird
            if ((m_ParentEingabeView.m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner != null) && m_ParentEingabeView.m_Tab_BstPlaner_Option.m_RadioButtonNurDiesenEintrag.IsChecked)
                return false;

            return true;
        }
        //===========================================================================================
    }
    //===============================================================================================
    //===============================================================================================
    internal class CTabHeaderCtrlItem_EditMitAng_Mitarbeiter : CTabHeaderCtrlItem_EditMitAng_Base
    {
        /// <summary>
        /// Multi selection with empty allowed. Users are filtered for time entry.
        /// </summary>
        internal CTabHeaderCtrlItem_EditMitAng_Mitarbeiter(Pages.CEditMitAng_EingabeView _Parent)
            : base(_Parent, "Mitarbeiter", true, true )
		{
            m_bAuswahlFuerZeiteingabe = true;
        }

        protected override void GetVorselektierteNutzer(List<string> PreSelArray)
        {
            // Via the planner, every resource of type 1 or 2 is preselected. Otherwise the order's
            // personnel array is used.
            if (m_ViaBstPlaner != null)
                GetVorselektierteNutzer(PreSelArray, m_ViaBstPlaner.m_XmlPlanerResourceListe, false);
            else
                GetVorselektierteNutzer(PreSelArray, m_MFAuftrag.m_Data.m_Personal.m_XmlPersonal);
        }

        internal override bool HasChanged()
        {
            // wenn ich einen Eintrag für alle Mitarbeiter machen kann UND der entsprechende RadioButtonaktiv ist, immer änderung
            if ((m_ParentEingabeView.m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner != null) && m_ParentEingabeView.m_Tab_BstPlaner_Option.m_RadioButtonFuerAlle.IsChecked)
                return true;

            return base.HasChanged();
        }
    }
    //===============================================================================================
    //===============================================================================================
    internal class CTabHeaderCtrlItem_EditMitAng_Vorarbeiter : CTabHeaderCtrlItem_EditMitAng_Base
    {
        /// <summary>
        /// Single selection with empty not allowed, so leaving the tab and the single-value write
        /// both need exactly one selection.
        /// </summary>
        internal CTabHeaderCtrlItem_EditMitAng_Vorarbeiter(Pages.CEditMitAng_EingabeView _Parent)
            : base(_Parent, "Vorarbeiter", false, false )
		{
        }

        protected override void GetVorselektierteNutzer(List<string> PreSelArray)
        {
            // Via the planner, only foreman resources are preselected, and several may qualify.
            // Otherwise the order's one foreman person is added through AddNutzer.
            if (m_ViaBstPlaner != null)
                GetVorselektierteNutzer(PreSelArray, m_ViaBstPlaner.m_XmlPlanerResourceListe, true);
            else
                AddNutzer(PreSelArray, m_MFAuftrag.m_Data.m_Personal.m_XmlVorarbeiter);
        }

        internal override bool HasChanged()
        {
            // wenn ich einen Eintrag für alle Mitarbeiter machen kann UND der entsprechende RadioButton aktiv ist, immer änderung
            if ((m_ParentEingabeView.m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner != null) && m_ParentEingabeView.m_Tab_BstPlaner_Option.m_RadioButtonFuerAlle.IsChecked)
                return true;

            return base.HasChanged();
        }
    }
    //===============================================================================================
    //===============================================================================================
}
