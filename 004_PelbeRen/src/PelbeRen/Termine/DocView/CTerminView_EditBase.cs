using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.Pages;
using PelbeRen.Termine.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Termine.DocView
{
    /// <summary>
    /// Input page of an appointment: the tabs time, text, internal participants, customers and
    /// files. Saving checks the tabs, lets every tab write into a new appointment (OnUpdateData)
    /// and records it as a change of m_OldContent (null: a new appointment).
    /// </summary>
    public abstract class CTerminView_EditBase : CTabbedDialogBaseView
    {
        public CTerminDoc m_TerminDoc;
        public XmlElementTermin m_OldContent;
        /// <summary>Without it the participants tab is not offered and edits keep the old participants.</summary>
        public bool HabeEingabeFuerBeliebigeMitarbeiter = true;
        readonly string m_Title;

        protected CTerminView_EditBase(CTerminDoc _TerminDoc, string _Title) : base(_TerminDoc)
        {
            m_TerminDoc = _TerminDoc;
            m_Title = _Title;
            // Saving needs the OK icon, which only a modified page shows.
            m_OkCancelHelper.SetModified(true);
        }

        public override string GetPageTitle()
        {
            return m_Title;
        }

        protected abstract XmlElementTermin CreateInitalItem();

        protected void AddTab(IList<ITabbedDialogBaseTab> Array, ITabbedDialogBaseTab Tab)
        {
            Array.Add(Tab);
        }

        protected void AddTab<T>(IList<ITabbedDialogBaseTab> Array, T Tab) where T : ITabbedDialogBaseTab
        {
            Array.Add(Tab);
        }

        /// <summary>The customer tab: the appointment's customers and those of the customer file.</summary>
        protected virtual void AddTabKunden(IList<ITabbedDialogBaseTab> Array)
        {
            AddTab(Array, new CTabHeaderCtrlItem_TerminKunden(this));
        }

        protected virtual void GetTabs(IList<ITabbedDialogBaseTab> Array)
        {
            AddTab(Array, new CTabHeaderCtrlItem_TerminMain(this));
            AddTab(Array, new CTabHeaderCtrlItem_TerminText(this));
            if (HabeEingabeFuerBeliebigeMitarbeiter)
                AddTab(Array, new CTabHeaderCtrlItem_TerminInternBeteiligt(this));
            AddTabKunden(Array);
            CTabHeaderCtrlItem_Termin_Dateien Dateien = new CTabHeaderCtrlItem_Termin_Dateien(this);
            AddTab(Array, Dateien);
        }

        /// <summary>Builds the tabs and fills each from the initial appointment.</summary>
        protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            GetTabs(Array);
            XmlElementTermin InitalItem = CreateInitalItem();
            foreach (ITabbedDialogBaseTab Tab in Array)
                (Tab as ITabEditTerminItem)?.InitFrom(this, InitalItem);
            return Array.Count > 0 ? Array[0] : null;
        }

        /// <summary>Every tab writes its values into NewItem; the first failure stops.</summary>
        protected virtual CSuccessResult OnUpdateData(XmlElementTermin NewItem)
        {
            foreach (ITabbedDialogBaseTab Tab in m_Tabs)
            {
                if (Tab is ITabEditTerminItem EditTab)
                {
                    CSuccessResult Res = EditTab.OnUpdateData(this, NewItem);
                    if (!CSuccessResult.Success(Res))
                        return Res;
                }
            }
            return CSuccessResult.OK();
        }

        protected override async Task<CSuccessResult> OnSpeichern()
        {
            XmlElementTermin NewItem = new XmlElementTermin();
            CSuccessResult Res = OnUpdateData(NewItem);
            if (!CSuccessResult.Success(Res))
                return Res;
            return await m_TerminDoc.OnNewItemMain(m_OldContent, NewItem, false);
        }
    }

    /// <summary>
    /// Input page of a new appointment: it starts at the next full hour for one hour, with the
    /// current user as participant and the text m_Anlass (e.g. a call note's).
    /// </summary>
    public abstract class CTerminView_CreateNewBase : CTerminView_EditBase
    {
        public string m_Anlass = "";

        protected CTerminView_CreateNewBase(CTerminDoc _TerminDoc, string _Title) : base(_TerminDoc, "Neu " + _Title)
        {
        }

        protected virtual void InitDefault(XmlElementTermin Item)
        {
            DateTime Start = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 1);
            if (Start.Date != DateTime.Now.Date)
                Start = DateTime.Now.Date.AddHours(23);
            Item.m_XmlZeitstempel.Value = Start;
            Item.m_XmlEnde.Value = new T_Zeit(Start.Hour == 23 ? 23 : Start.Hour + 1, Start.Hour == 23 ? 59 : 0, 0);
            Item.m_XmlKategorie.Value = XmlElementTermin.TERMINTYP_NORMALER_TERMIN;
            Item.m_XmlStatus.Value = XmlElementTermin.STATUS_FEST;
            Item.m_XmlAnlass.Value = m_Anlass;
            string Ich = CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer;
            if (!string.IsNullOrEmpty(Ich))
                Item.m_XmlNutzerArray.GetList().Add(new XMLElementNutzer { m_XmlName = { Value = Ich } });
        }

        protected override XmlElementTermin CreateInitalItem()
        {
            XmlElementTermin Item = new XmlElementTermin();
            InitDefault(Item);
            return Item;
        }
    }

    /// <summary>Changes only the status of an appointment.</summary>
    class CTerminView_ChangeStatus : CTerminView_Edit
    {
        public CTerminView_ChangeStatus(CTerminDoc _TerminDoc, XmlElementTermin _OldContent) : base(_TerminDoc, _OldContent)
        {
        }

        public override string GetPageTitle()
        {
            return "Status ändern";
        }

        protected override void GetTabs(IList<ITabbedDialogBaseTab> Array)
        {
            AddTab(Array, new CTabHeaderCtrlItem_TerminStatus(this));
        }

        protected override CSuccessResult OnUpdateData(XmlElementTermin NewItem)
        {
            // Everything but the status is taken over from the old appointment.
            NewItem.CopyFrom(m_OldContent);
            return base.OnUpdateData(NewItem);
        }
    }

    /// <summary>The pending, failed and warned appointment changes, one tab each.</summary>
    public class CTerminView_NotSync : CBaseTabbedView
    {
        readonly CTerminView m_TerminView;

        public CTerminView_NotSync(CTerminView _TerminView)
        {
            m_TerminView = _TerminView;
        }

        public override string GetPageTitle()
        {
            return "Nicht synchronisiert";
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            Array.Add(new CTabHeaderCtrlItem_TerminNotSyncOverview_Normal(this, m_TerminView));
            Array.Add(new CTabHeaderCtrlItem_TerminNotSyncOverview_Fehler(this, m_TerminView));
            Array.Add(new CTabHeaderCtrlItem_TerminNotSyncOverview_Warnung(this, m_TerminView));
            return Array[0];
        }
    }

    /// <summary>
    /// The appointments of the current year as one searchable list (no month grid).
    /// </summary>
    public class CTerminView_JahresListe : CTerminView
    {
        public CTerminView_JahresListe(CTerminDoc _Doc) : base(_Doc)
        {
        }

        protected override bool BenoetigeSuchenContainer()
        {
            return true;
        }

        public override bool IsMonthView()
        {
            return false;
        }

        protected override T_Datum GetSelectionStart()
        {
            return new T_Datum(1, 1, T_Datum.Now.Jahr);
        }

        protected override T_Datum GetSelectionEnde()
        {
            return new T_Datum(31, 12, T_Datum.Now.Jahr);
        }

        protected override void AddContent_MainGridCtrl(bool bIsHoriz, Xamarin.Forms.StackLayout Parent)
        {
            Parent.Children.Add(m_ListCtrl);
        }

        public override PageBaseWithProgress CreateOtherView()
        {
            return new CTerminDoc(null).CreateTerminView();
        }
    }
}
