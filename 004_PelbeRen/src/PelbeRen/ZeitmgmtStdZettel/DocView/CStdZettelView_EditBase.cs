using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.DocView
{
    /// <summary>
    /// Entry page of one time sheet with the tabs times, hour type, staff, site, activity and GPS.
    /// OK checks the tabs, builds the sheet, refuses one that overlaps another of the same person
    /// and stores it in the document as a change of m_OldContent (null: a new sheet).
    /// </summary>
    public abstract class CStdZettelView_EditBase : CTabbedDialogBaseView
    {
        public CStdZettelDoc m_StdZettelDoc;
        public XmlElementStdZettelItem m_OldContent;
        public CTabHeaderCtrlItem_Zeiten m_TabZeiten;
        public CTabHeaderCtrlItem_Stundenart m_TabStundenart;
        public CTabHeaderCtrlItem_Mitarbeiter m_TabMitarbeiter;
        public CTabHeaderCtrlItem_Baustelle m_TabBaustelle;
        public CTabHeaderCtrlItem_Leistung m_TabLeistung;
        public CTabHeaderCtrlItem_GPS m_TabGPS;
        /// <summary>Whether the workers may be chosen freely (else the staff tab is left out and the fixed preset counts).</summary>
        public bool HabeEingabeFuerBeliebigeMitarbeiter = true;
        /// <summary>Whether the GPS tab (position stamp) is offered.</summary>
        public bool GPSLocalisierungErmoeglichen = true;

        protected CStdZettelView_EditBase(CStdZettelDoc _Doc, XmlElementStdZettelItem _OldContent) : base(_Doc)
        {
            m_StdZettelDoc = _Doc;
            m_OldContent = _OldContent;
            Title = _OldContent == null ? "neuer Stundenzettel" : "Stundenzettel ändern";
            // The sheet can be saved at once (OK shown), e.g. with the preset times.
            m_OkCancelHelper.SetModified(true);
        }

        public virtual bool ShowMitAngInAuswahl(string Name) { return true; }
        public virtual bool HabeMitAngAuswahlAlsStandardFestlegen() { return true; }

        protected virtual CTabHeaderCtrlItem_Zeiten CreateTabZeiten() { return new CTabHeaderCtrlItem_Zeiten(this); }
        protected virtual CTabHeaderCtrlItem_Mitarbeiter CreateTabMitarbeiter() { return new CTabHeaderCtrlItem_Mitarbeiter(this); }

        protected virtual void AddTabStundenart(IList<ITabbedDialogBaseTab> Array) { Array.Add(m_TabStundenart = new CTabHeaderCtrlItem_Stundenart(this)); }
        protected virtual void AddTabBaustelle(IList<ITabbedDialogBaseTab> Array) { Array.Add(m_TabBaustelle = new CTabHeaderCtrlItem_Baustelle(this, this)); }
        protected virtual void AddTabLeistung(IList<ITabbedDialogBaseTab> Array) { Array.Add(m_TabLeistung = new CTabHeaderCtrlItem_Leistung(this)); }

        protected virtual XmlElementStdZettelItem CreateNewStdZettelItem() { return new XmlElementStdZettelItem(); }

        /// <summary>Staff of a sheet without the staff tab (a fixed preset); none by default.</summary>
        protected virtual void InitMitAngIDArrayVonFesterVorgabe(XmlElementStdZettelItem NewItem)
        {
        }

        /// <summary>Adds the user of that name (if known) to the worker or employee IDs.</summary>
        public void InitFromNutzer(string Name, List<int> MitarbeiterIDArray, List<int> AngestelltenIDArray)
        {
            var Nutzer = CSeriennummernHelper.Current.GetNutzerItemZuName(Name);
            if (Nutzer != null)
                (Nutzer.m_XmlIstAngestellter.Value ? AngestelltenIDArray : MitarbeiterIDArray).Add(Nutzer.m_XmlID.Value);
        }

        /// <summary>True when a subclass filled the staff the staff tab starts with (e.g. the order's staff).</summary>
        protected virtual bool InitMitAngIDArrayFuerBeliebigeMitarbeiter(XmlElementStdZettelItem NewItem) { return false; }

        /// <summary>A new sheet starts where the last one of that day ended; null when there is none.</summary>
        public virtual void InitStartzeit(ref T_Zeit Start, XmlElementStdZettelItem BestItem)
        {
            Start = BestItem?.GetEndeZeit();
        }

        /// <summary>Whether the chosen hour type is booked on a site (types 0, 5, 6, not ZWG).</summary>
        public bool BraucheBaustelle()
        {
            return m_TabStundenart == null ? true : m_TabStundenart.BraucheBaustelle();
        }

        protected virtual bool UeberschneidetMit(XmlElementStdZettelItem NewItem, out string ItemText)
        {
            return UeberschneidetMit(NewItem, m_StdZettelDoc.m_Data.GetList(), out ItemText);
        }

        /// <summary>Whether NewItem overlaps an entry of the list other than the one being edited.</summary>
        protected bool UeberschneidetMit(XmlElementStdZettelItem NewItem, List<XmlElementStdZettelItem> Liste, out string ItemText)
        {
            ItemText = "";
            foreach (var Item in Liste)
            {
                if (Item == m_OldContent || !NewItem.UeberschneidetMit(Item))
                    continue;
                ItemText = Item.m_TextZeile_ZeitUndDauer;
                return true;
            }
            return false;
        }

        protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            Array.Add(m_TabZeiten = CreateTabZeiten());
            m_TabZeiten.BuildInput();
            AddTabStundenart(Array);
            if (HabeEingabeFuerBeliebigeMitarbeiter)
                Array.Add(m_TabMitarbeiter = CreateTabMitarbeiter());
            AddTabBaustelle(Array);
            AddTabLeistung(Array);
            if (GPSLocalisierungErmoeglichen)
                Array.Add(m_TabGPS = new CTabHeaderCtrlItem_GPS(this));
            if (m_OldContent != null)
            {
                m_TabZeiten.InitFrom(m_OldContent);
                m_TabStundenart?.InitFrom(m_OldContent);
                m_TabMitarbeiter?.InitFrom(m_OldContent);
                m_TabBaustelle?.InitFrom(m_OldContent);
                m_TabLeistung?.InitFrom(m_OldContent);
                m_TabGPS?.InitFrom(m_OldContent);
            }
            return Array[0];
        }

        /// <summary>Builds the sheet from the tabs; a missing site or staff is refused.</summary>
        public CSuccessResult CreateItem(out XmlElementStdZettelItem NewItem)
        {
            NewItem = CreateNewStdZettelItem();
            string Fehler = m_TabZeiten.CheckData();
            if (Fehler != null)
                return CSuccessResult.Fehler("Zeiten: " + Fehler);
            NewItem.m_XmlDatum.Value = new T_Datum(m_TabZeiten.m_StartDatum);
            NewItem.m_XmlZeit.Value = new T_Zeit(m_TabZeiten.m_StartZeit);
            NewItem.m_XmlZeitspanne.Value = m_TabZeiten.m_Produktiv + m_TabZeiten.m_Pause;
            NewItem.m_XmlPause.Value = m_TabZeiten.m_Pause;
            NewItem.m_XmlRegie.Value = m_TabZeiten.m_DavonRegie;
            NewItem.m_XmlUeberstunden12.Value = m_TabZeiten.m_Ueberstunden12;
            NewItem.m_XmlUeberstunden25.Value = m_TabZeiten.m_Ueberstunden25;
            NewItem.m_XmlFreierWert1.Value = m_TabZeiten.m_FreierWert1;
            NewItem.m_XmlFreierWert2.Value = m_TabZeiten.m_FreierWert2;
            NewItem.m_XmlAusloesungIndex.Value = m_TabZeiten.m_AusloeseIndex;
            if (m_TabStundenart != null)
            {
                NewItem.m_XmlStundenart.Value = m_TabStundenart.GetSelectedStundenart();
                NewItem.m_XmlIstNeuZWG.Value = m_TabStundenart.IstZWG();
            }
            if (m_TabBaustelle != null)
            {
                NewItem.m_XmlBaustellenID.Value = m_TabBaustelle.GetSelectedBaustellenID();
                if (BraucheBaustelle() && NewItem.m_XmlBaustellenID.Value == 0)
                    return CSuccessResult.Fehler("Bitte Baustelle wählen.");
            }
            // The staff tab's pick is booked; without the tab the fixed preset.
            if (m_TabMitarbeiter != null)
                m_TabMitarbeiter.InitFromSel(NewItem.m_XmlMitarbeiterIDArray.GetList(), NewItem.m_XmlAngestelltenIDArray.GetList());
            else
                InitMitAngIDArrayVonFesterVorgabe(NewItem);
            if (NewItem.m_XmlMitarbeiterIDArray.GetList().Count + NewItem.m_XmlAngestelltenIDArray.GetList().Count == 0)
                return CSuccessResult.Fehler("Bitte Mitarbeiter wählen.");
            if (m_TabLeistung != null)
                NewItem.m_XmlTaetigkeit.Value = m_TabLeistung.GetMultiSelText() ?? "";
            if (m_TabGPS != null && m_TabGPS.m_bHasData)
            {
                NewItem.m_XmlHatPosition.Value = true;
                NewItem.m_XmlLatitude.Value = m_TabGPS.m_Latitude;
                NewItem.m_XmlLongitude.Value = m_TabGPS.m_Longitude;
            }
            if (UeberschneidetMit(NewItem, out string ItemText))
                return CSuccessResult.Fehler("Überschneidung mit " + ItemText);
            return CSuccessResult.OK();
        }

        protected override Task<CSuccessResult> OnSpeichern()
        {
            CSuccessResult Res = CreateItem(out XmlElementStdZettelItem NewItem);
            if (!CSuccessResult.Success(Res))
                return Task.FromResult(Res);
            return Task.Run(() => m_StdZettelDoc.OnNewItemMain(m_OldContent, NewItem));
        }
    }

    /// <summary>Entry of a new time sheet; the start is preset from today's last sheet or the regular working hours.</summary>
    public class CStdZettelView_CreateNew : CStdZettelView_EditBase
    {
        public CStdZettelView_CreateNew(CStdZettelDoc _Doc) : base(_Doc, null) { }

        protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            ITabbedDialogBaseTab First = base.AddTabs(Array);
            T_Zeit Start = null;
            InitStartzeit(ref Start, m_StdZettelDoc.GetItemLetzteEndeZeitVon(T_Datum.Now));
            if (Start == null)
            {
                var Reg = CSeriennummernHelper.Current.GetRegelarbeitszeit(T_Datum.Now);
                if (Reg != null)
                {
                    Start = new T_Zeit(Reg.m_XmlArbeitsbeginn.Value);
                    m_TabZeiten.m_Pause = Reg.m_XmlPausenzeit.Value;
                }
            }
            if (Start != null)
                m_TabZeiten.m_StartZeit = Start;
            // The inputs were built with the current time: they show the preset.
            m_TabZeiten.OnChanged();
            // The staff tab starts with the subclass's staff (the order's), else with the stored default choice.
            XmlElementStdZettelItem Vorgabe = CreateNewStdZettelItem();
            var Standard = CTabHeaderCtrlItem_Mitarbeiter.m_DefaultAuswahl;
            if (m_TabMitarbeiter != null && InitMitAngIDArrayFuerBeliebigeMitarbeiter(Vorgabe))
                m_TabMitarbeiter.InitFrom(Vorgabe);
            else if (Standard.Count > 0)
                m_TabMitarbeiter?.SetInitialeSelection(Standard);
            return First;
        }
    }

    /// <summary>Change of an existing time sheet; the GUID is kept.</summary>
    public class CStdZettelView_Edit : CStdZettelView_EditBase
    {
        public CStdZettelView_Edit(CStdZettelDoc _Doc, XmlElementStdZettelItem _OldContent) : base(_Doc, _OldContent) { }
    }
}
