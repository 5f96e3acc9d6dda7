/*
 * Holds one CBautagebuchDoc record linked to a CMFAuftragDoc order. It keeps two parallel value
 * sets, m_BautagebuchWerte and m_RegiebuchWerte.m_Werte, and m_bRegiemodus chooses which one the
 * single-valued properties return. The constructor copies IDs and one short-text entry per
 * Leistung from the order. UpdateRootComponents registers every XML element with the root for
 * saving and loading, and on save it first refreshes the foreman. Per-Leistung helpers add up
 * hours, quantities, materials and machines by case-insensitive GUID match. The photo view classes
 * edit an XML copy of the photo documentation and write it back only through OnUpdateData.
 */
using JobBasedPrgBase;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex;
using ObbeNex.AcrIOReplacement;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.AlmeNo;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using MFXRoofbase.FotoDoku;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LibAuftrag.Base;
using LibAuftrag.MobilFormular;
using LibAuftrag.Pages;
using LibAuftrag.Wetter;
using LibAuftrag.XMLElement;

namespace LibAuftrag.DocView
{
    public class CBautagebuchDoc : CJobBasedDocBase
    {
        /// <summary>
        /// Returned by GetProjektFilesExtension; being a public static field, a change here applies
        /// to every instance.
        /// </summary>
        public static string m_FilesExtension = "xmfbtb";
        internal CMFAuftragDoc m_MFAuftrag;
        internal string m_LastSelMaterialDatei;
        internal string m_LastSelMaterialFilter;
        internal CNewTreeViewNode_Strukturbaum m_LastSelStrukturBaum;
        /// <summary>
        /// When true, KannEditieren returns false, SetModified(true) is ignored and
        /// OnSaveDocumentNow returns an error instead of saving.
        /// </summary>
        public bool m_bReadOnly = false;
        /// <summary>
        /// Selects the value set that m_XmlNotizen, m_XmlInterneNotizen, m_StdZettel,
        /// m_MaterialVerbrauch, m_MaschinenVerbrauch and m_FotoDoku return: false gives
        /// m_BautagebuchWerte, true gives m_RegiebuchWerte.m_Werte. The properties ending in Booth
        /// ignore this flag.
        /// </summary>
        public bool m_bRegiemodus = false;
        /// <summary>
        /// These strings are the element names passed to the XML elements below, so they are the
        /// tags that appear in the saved document.
        /// </summary>
        private const string XMLName_MFBautagebuch_BaustellenID = "BID";
        private const string XMLName_MFBautagebuch_TYP = "T";
        private const string XMLName_MFBautagebuch_GUID = "G";
        private const string XMLName_MFBautagebuch_VORARBEITER = "V";
        private const string XMLName_MFBautagebuch_UNTERSCHRIFT = "SIG";
        private const string XMLName_MFBautagebuch_Formulare = "FORM";
        private const string XMLName_MFBautagebuch_Regie = "Regie";

        /// <summary>
        /// Created lazily by m_NotFoundLeistung and m_OhneLeistung; neither is put into
        /// m_LeistungsKurztexteArray, so they are not part of the saved data.
        /// </summary>
        private XmlElementLeistungsKurztext _NotFoundLeistung;
        private XmlElementLeistungsKurztext _OhneLeistung;

        /// <summary>
        /// Item1 is always the Regie list and Item2 the Bautagebuch list, whatever m_bRegiemodus is
        /// set to; the same order holds for the other Booth tuples.
        /// </summary>
        internal (List<string>, List<string>) m_NotizenBooth => (m_RegiebuchWerte.m_Werte.m_XmlNotizen.GetList(), m_BautagebuchWerte.m_XmlNotizen.GetList());
        internal XmlElementValueList_String m_XmlNotizen
        {
            get { return m_bRegiemodus == false ? m_BautagebuchWerte.m_XmlNotizen : m_RegiebuchWerte.m_Werte.m_XmlNotizen; }
        }
        internal (List<string>, List<string>) m_InterneNotizenBooth => (m_RegiebuchWerte.m_Werte.m_XmlInterneNotizen.GetList(), m_BautagebuchWerte.m_XmlInterneNotizen.GetList());
        internal XmlElementValueList_String m_XmlInterneNotizen
        {
            get { return m_bRegiemodus == false ? m_BautagebuchWerte.m_XmlInterneNotizen : m_RegiebuchWerte.m_Werte.m_XmlInterneNotizen; }
        }
        internal (List<XmlElementStdZettelItem>, List<XmlElementStdZettelItem>) m_StdZettelBooth => (m_RegiebuchWerte.m_Werte.m_StdZettel.GetList(), m_BautagebuchWerte.m_StdZettel.GetList());
        internal XmlElementBtbStdZettelItemArray m_StdZettel
        {
            get { return m_bRegiemodus == false ? m_BautagebuchWerte.m_StdZettel : m_RegiebuchWerte.m_Werte.m_StdZettel; }
        }
        /// <summary>
        /// Builds a new list with the Bautagebuch entries first and the Regie entries after them.
        /// Adding to or removing from the result leaves both stored arrays unchanged.
        /// </summary>
        internal List<XmlElementStdZettelItem> m_StdZettelGesamt
        {
            get
            {
                List<XmlElementStdZettelItem> Gesamt = new List<XmlElementStdZettelItem>();
                Gesamt.AddRange(m_StdZettelBooth.Item2);
                Gesamt.AddRange(m_StdZettelBooth.Item1);
                return Gesamt;
            }
        }

        internal (List<XmlElementVerbrauchtesMaterial>, List<XmlElementVerbrauchtesMaterial>) m_MaterialVerbrauchBooth => (m_RegiebuchWerte.m_Werte.m_MaterialVerbrauch.GetList(), m_BautagebuchWerte.m_MaterialVerbrauch.GetList());
        internal XmlElementVerbrauchtesMaterialArray m_MaterialVerbrauch
        {
            get { return m_bRegiemodus == false ? m_BautagebuchWerte.m_MaterialVerbrauch : m_RegiebuchWerte.m_Werte.m_MaterialVerbrauch; }
        }
        internal (List<XmlElementVerbrauchteMaschine>, List<XmlElementVerbrauchteMaschine>) m_MaschinenVerbrauchBooth => (m_RegiebuchWerte.m_Werte.m_MaschinenVerbrauch.GetList(), m_BautagebuchWerte.m_MaschinenVerbrauch.GetList());
        internal XmlElementVerbrauchteMaschinenArray m_MaschinenVerbrauch
        {
            get { return m_bRegiemodus == false ? m_BautagebuchWerte.m_MaschinenVerbrauch : m_RegiebuchWerte.m_Werte.m_MaschinenVerbrauch; }
        }

        internal (List<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>, List<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>) m_FotoDokuBooth =>
            (m_RegiebuchWerte.m_Werte.m_FotoDoku.m_XmlSingleItemArray.GetList(), m_BautagebuchWerte.m_FotoDoku.m_XmlSingleItemArray.GetList());

        internal XmlElement_Bautagebuch_FotoDoku m_FotoDoku
        {
            get { return m_bRegiemodus == false ? m_BautagebuchWerte.m_FotoDoku : m_RegiebuchWerte.m_Werte.m_FotoDoku; }
        }

        /// <summary>
        /// Checks both value sets, so a photo in either mode counts.
        /// </summary>
        internal bool m_bHabeFotoDoku => m_RegiebuchWerte.m_Werte.m_FotoDoku.m_XmlSingleItemArray.GetList().Count > 0 || m_BautagebuchWerte.m_FotoDoku.m_XmlSingleItemArray.GetList().Count > 0;

        /// <summary>
        /// The weather array is shared by both modes and does not depend on m_bRegiemodus.
        /// </summary>
        internal bool m_bHabeWetter => m_XmlWetterArray.GetList().Count > 0;

        /// <summary>
        /// Editing needs both conditions: the document is not read-only and the inherited
        /// m_XmlElement_Abgeschlossen flag is false.
        /// </summary>
        public bool KannEditieren()
        {
            return m_bReadOnly == false && m_XmlElement_Abgeschlossen.Value == false;
        }

        /// <summary>
        /// Chains with null, so the main constructor creates a fresh, empty CMFAuftragDoc.
        /// </summary>
        public CBautagebuchDoc()
            : this(null)
        {
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these elements already exist when
        /// the constructor assigns their values.
        /// </summary>
        internal XmlElementDataValueInteger m_BstID = new XmlElementDataValueInteger(XMLName_MFBautagebuch_BaustellenID, 0);
        internal XmlElementDataValueString m_SrcGuid = new XmlElementDataValueString(XMLName_MFBautagebuch_GUID);
        public XmlElementSinglePerson m_XmlVorarbeiter = new XmlElementSinglePerson(XMLName_MFBautagebuch_VORARBEITER);
        internal XmlElementDataValueInteger m_Typ = new XmlElementDataValueInteger(XMLName_MFBautagebuch_TYP, 0);
        internal CXmlElementDrawingObjectPathList m_Unterschrift = new CXmlElementDrawingObjectPathList(XMLName_MFBautagebuch_UNTERSCHRIFT, "", true);
        internal XmlElementLeistungsKurztexteArray m_LeistungsKurztexteArray = new XmlElementLeistungsKurztexteArray();
        internal XmlElementValueList_ComplexData<XmlAuftragWetterErgebnis> m_XmlWetterArray = new XmlElementValueList_ComplexData<XmlAuftragWetterErgebnis>("WR", "");
        internal CPDFAuftragsDokuFormularArray m_Formulare = new CPDFAuftragsDokuFormularArray(XMLName_MFBautagebuch_Formulare);

        internal CBautagebuchRegieWerteBase m_BautagebuchWerte = new CBautagebuchRegieWerteBase();
        internal CRegiebuchWerte m_RegiebuchWerte = new CRegiebuchWerte(XMLName_MFBautagebuch_Regie);
        
        /// <summary>
        /// m_MFAuftrag is never null after this runs. Building site ID, source GUID and type are
        /// copied from the order's data, not shared with it.
        /// </summary>
        public CBautagebuchDoc(CMFAuftragDoc _MFAuftrag)
        {
            m_MFAuftrag = (_MFAuftrag == null) ? new CMFAuftragDoc() : _MFAuftrag;
            RootName = "MFBautagebuch";
            m_BstID.Value = m_MFAuftrag.m_Data.m_BstID.Value;
            m_SrcGuid.Value = m_MFAuftrag.m_Data.m_SrcGuid.Value;
            m_Typ.Value = m_MFAuftrag.m_Data.m_Typ.Value;

            // Adds one short-text entry per order Leistung, in list order, so an order with three
            // Leistungen gives three entries. m_XmlIstMenge is not set here.
            foreach (XmlElementSingleLeistung Leistung in m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList())
            {
                XmlElementLeistungsKurztext Item = new XmlElementLeistungsKurztext();
                Item.m_XmlKurztext.Value = Leistung.m_XmlPosten.m_XmlKText.Value;
                Item.m_XmlMass.Value = Leistung.m_XmlPosten.m_XmlMass.Value;
                Item.m_XmlLeistungGuid.Value = Leistung.m_XmlLeistungGuid.Value;
                Item.m_XmlDoc.Value = Leistung.m_XmlDoc.Value;
                Item.m_XmlDocGuid.Value = Leistung.m_XmlDocGuid.Value;
                m_LeistungsKurztexteArray.GetList().Add(Item);
            }
        }

        /// <summary>
        /// The same instance is returned on every call once it has been created.
        /// </summary>
        XmlElementLeistungsKurztext m_NotFoundLeistung
        {
            get
            {
                if (_NotFoundLeistung == null)
                {
                    _NotFoundLeistung = new XmlElementLeistungsKurztext();
                    _NotFoundLeistung.m_XmlKurztext.Value = "Leistung nicht gefunden";
                }
                return _NotFoundLeistung;
            }
        }

        XmlElementLeistungsKurztext m_OhneLeistung
        {
            get
            {
                if (_OhneLeistung == null)
                {
                    _OhneLeistung = new XmlElementLeistungsKurztext();
                    _OhneLeistung.m_XmlKurztext.Value = "Leistung nicht zugeordnet";
                }
                return _OhneLeistung;
            }
        }

        /// <summary>
        /// Clears the foreman first, so the result is empty if no source supplies one.
        /// </summary>
        public void UebernehmeAktuellenVorarbeiter()
        {
            m_XmlVorarbeiter.Clear();

            if (m_MFAuftrag != null)
            {
                // With a planner attached, only planner resources are considered and the order's
                // own personnel foreman is not used.
                if (m_MFAuftrag.m_ViaBstPlaner != null)
                {
                    foreach (PelbeRen.BstPlaner.XMLElement.XmlElementBstPlanerResource PResource in m_MFAuftrag.m_ViaBstPlaner.m_XmlPlanerResourceListe.GetList())
                    {
                        // Only resources whose type is 1 or 2 and that are marked as foreman are
                        // copied, each one in list order.
                        if (PResource.m_XmlTyp.Value == 1 || PResource.m_XmlTyp.Value == 2)
                        {
                            if (PResource.m_XmlIstVorarbeiter.Value == true)
                            {
                                m_XmlVorarbeiter.CopyFrom(PResource);
                            }
                        }
                    }
                }
                else
                {
                    m_XmlVorarbeiter.CopyFrom(m_MFAuftrag.m_Data.m_Personal.m_XmlVorarbeiter);
                }
            }
        }

        /// <summary>
        /// A null or empty GUID gives m_OhneLeistung. Otherwise the first entry whose GUID matches
        /// while ignoring case is returned, and if nothing matches the result is
        /// m_NotFoundLeistung. The caller therefore never receives null.
        /// </summary>
        internal XmlElementLeistungsKurztext GetKurztext(string LeistungGuid)
        {
            if (string.IsNullOrEmpty(LeistungGuid))
            {
                return m_OhneLeistung;
            }
            foreach (XmlElementLeistungsKurztext Item in m_LeistungsKurztexteArray.GetList())
            {
                if (CCompare.CompareNoCase(LeistungGuid, Item.m_XmlLeistungGuid.Value) == 0)
                {
                    return Item;
                }
            }
            return m_NotFoundLeistung;
        }

        /// <summary>
        /// Goes through the virtual CreateBautagebuchView, so a derived document can supply a
        /// derived view type.
        /// </summary>
        public override CView CreateView()
        {
            return CreateBautagebuchView();
        }

        internal virtual CBautagebuchView CreateBautagebuchView()
        {
            return new CBautagebuchView(this);
        }

        public override string GetProjektFilesExtension()
        {
            return m_FilesExtension;
        }
        public override string GetProjektTitle()
        {
            return "MF Bautagebuch mobil";
        }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent()
        {
            return null;
        }

        /// <summary>
        /// Used for both saving and loading, with bSave telling the two apart. Only on save is the
        /// foreman refreshed, and this happens before m_XmlVorarbeiter is registered, so the saved
        /// file holds the current foreman. The base elements are registered first.
        /// </summary>
        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            if (bSave)
            {
                UebernehmeAktuellenVorarbeiter();
            }

            base.UpdateRootComponents(Root, bSave, Version);

            Root.AddXmlElement(m_BstID);
            Root.AddXmlElement(m_SrcGuid);
            Root.AddXmlElement(m_Typ);

            Root.AddXmlElement(m_Unterschrift);
            Root.AddXmlElement(m_LeistungsKurztexteArray);
            Root.AddXmlElement(m_XmlVorarbeiter);

            Root.AddXmlElement(m_XmlWetterArray);

            Root.AddXmlElement(m_Formulare);
            
            // The root is handed to m_BautagebuchWerte so it can add its own elements.
            // m_RegiebuchWerte is then added as a single element named by
            // XMLName_MFBautagebuch_Regie.
            m_BautagebuchWerte.AddXmlElemente(Root);
            
            Root.AddXmlElement(m_RegiebuchWerte);
        }

        /// <summary>
        /// Builds the document from the order, then sets m_bOpenTempSavedFile when a file with
        /// ".tmpsav" appended exists beside the target, so "a.xmfbtb" is checked as
        /// "a.xmfbtb.tmpsav". Because the method is async void, it returns to the caller at the
        /// await, before opening has finished.
        /// </summary>
        internal static async void OpenBautagebuch(PageBaseWithProgress Parent, CMFAuftragDoc AuftragDoc, MFFSFile FileItem)
        {
            CBautagebuchDoc DummyDoc = new CBautagebuchDoc(AuftragDoc);
            string TmpName = FileItem.FullName + ".tmpsav";
            MFFSFile TmpFile = MFFSFileSystem.GetFile(TmpName);
            DummyDoc.m_bOpenTempSavedFile = TmpFile.Exists;
            await DummyDoc.OpenDocument(Parent, FileItem);
        }

        /// <summary>
        /// The parameterless document serves only to turn the name into an MFFSFile through
        /// GetFile; the FileItem overload then creates the real document linked to AuftragDoc.
        /// </summary>
        internal static void OpenBautagebuch(PageBaseWithProgress Parent, CMFAuftragDoc AuftragDoc, string Filename)
        {
            CBautagebuchDoc DummyDoc = new CBautagebuchDoc();
            MFFSFile CheckFile = DummyDoc.GetFile(Filename);
            OpenBautagebuch(Parent, AuftragDoc, CheckFile);
        }

        /// <summary>
        /// Passes the list item's file name on to the string overload.
        /// </summary>
        internal static void OpenBautagebuch(PageBaseWithProgress Parent, CMFAuftragDoc AuftragDoc, CBautagebuchListViewItemFile Item)
        {
            CBautagebuchDoc.OpenBautagebuch(Parent, AuftragDoc, Item.m_FileName);
        }

        public override bool SupportEmailProjektData()
        {
            return true;
        }

        /// <summary>
        /// Reads only the current mode's m_StdZettel. An item counts when it is an
        /// XmlElementBtbStdZettelItem, its GUID matches the Leistung while ignoring case, and its
        /// Stundenart is 0 or 6. Each counted item adds its person count multiplied by its net
        /// span: 3 Mitarbeiter plus 1 Angestellter with a net span of 2.5 adds 10.
        /// </summary>
        internal double GetSummeGebuchteStundenOhnePause(XmlElementSingleLeistung Leistung)
        {
            double Summe = 0;

            foreach (XmlElementStdZettelItem Item in m_StdZettel.GetList())
            {
                if (Item is XmlElementBtbStdZettelItem ZItem)
                {
                    if (CCompare.CompareNoCase(ZItem.m_XmlLeistungGuid.Value, Leistung.m_XmlLeistungGuid.Value) == 0)
                    {
                        if (ZItem.m_XmlStundenart.Value == 0 || ZItem.m_XmlStundenart.Value == 6)
                        {
                            int AnzPersonen = ZItem.m_XmlMitarbeiterIDArray.GetList().Count + ZItem.m_XmlAngestelltenIDArray.GetList().Count;
                            Summe += AnzPersonen * ZItem.GetNettoZeitspanne();
                        }
                    }
                }
            }
            return Summe;
        }

        /// <summary>
        /// Adds up m_XmlIstMenge from every short-text entry whose GUID matches; this does not
        /// depend on the mode.
        /// </summary>
        internal double GetSummeGebuchteMengen(XmlElementSingleLeistung Leistung)
        {
            double Summe = 0;

            foreach (XmlElementLeistungsKurztext LK in m_LeistungsKurztexteArray.GetList())
            {
                if (CCompare.CompareNoCase(LK.m_XmlLeistungGuid.Value, Leistung.m_XmlLeistungGuid.Value) == 0)
                {
                    Summe += LK.m_XmlIstMenge.Value;
                }
            }
            return Summe;
        }

        /// <summary>
        /// NewItem wraps the booking. Merging compares against every entry already in the list,
        /// including entries that came from other Leistungen when the caller reuses the same list.
        /// </summary>
        void AddGebuchtesMaterial(XmlElementSingleLeistung Leistung, List<CGebuchtesMaterial> GebuchtesMaterialArray, XmlElementVerbrauchtesMaterial Item)
        {
            CGebuchtesMaterial NewItem = new CGebuchtesMaterial(Item);
            foreach (CGebuchtesMaterial AddItem in GebuchtesMaterialArray)
            {
                // The first earlier similar entry gets this quantity added, and no new item is
                // appended.
                if (AddItem.IstAehnlich(NewItem))
                {
                    AddItem.m_GebuchteMenge += NewItem.m_GebuchteMenge;
                    return;
                }
            }
            GebuchtesMaterialArray.Add(NewItem);

            // Only a newly appended item reaches this point, because a merge returns early. The
            // planned requirement is therefore added once per group of similar entries, not once
            // per booking.
            PelbeRen.Posten.XMLElement.XmlElementPosten_Materialvariante MVariante = Leistung.GetMaterialvariante();
            if (MVariante != null)
            {
                foreach (PelbeRen.Posten.XMLElement.XmlElementPosten_Material Material in MVariante.m_XmlMaterialArray.GetList())
                {
                    if (NewItem.IstAehnlich(Material))
                    {
                        // Verschnitt is applied as a percentage of Bedarf: Bedarf 2 with
                        // Verschnitt 10 gives 2 + 10 * 2 / 100 = 2.2. With a SollMenge of 50, that
                        // adds 110 to m_Materialbedarf.
                        double MaterialBedarf = (Material.m_XmlBedarf.Value + Material.m_XmlVerschnitt.Value * Material.m_XmlBedarf.Value / 100);
                        NewItem.m_Materialbedarf += MaterialBedarf * Leistung.m_XmlSollMenge.Value;
                    }
                }
            }

        }
        /// <summary>
        /// Follows the same merge and early-return pattern as AddGebuchtesMaterial. Machines come
        /// straight from m_XmlPosten, and the requirement is Bedarf × SollMenge with no waste
        /// allowance, so 0.5 × 40 adds 20.
        /// </summary>
        void AddGebuchteMaschine(XmlElementSingleLeistung Leistung, List<CGebuchteMaschine> GebuchteMaschinenArray, XmlElementVerbrauchteMaschine Item)
        {
            CGebuchteMaschine NewItem = new CGebuchteMaschine(Item);
            foreach (CGebuchteMaschine AddItem in GebuchteMaschinenArray)
            {
                if (AddItem.IstAehnlich(NewItem))
                {
                    AddItem.m_GebuchteMenge += NewItem.m_GebuchteMenge;
                    return;
                }
            }
            GebuchteMaschinenArray.Add(NewItem);

            foreach (PelbeRen.Posten.XMLElement.XmlElementPosten_Maschine Material in Leistung.m_XmlPosten.m_XmlMaschinenArray.GetList())
            {
                if (NewItem.IstAehnlich(Material))
                {
                    double MaterialBedarf = Material.m_XmlBedarf.Value;
                    NewItem.m_Bedarf += MaterialBedarf * Leistung.m_XmlSollMenge.Value;
                }
            }
        }
        /// <summary>
        /// Reads only the current mode's material list. The caller owns the target list, and
        /// results are added to whatever entries it already holds.
        /// </summary>
        internal void GetGebuchtesMaterial(XmlElementSingleLeistung Leistung, List<CGebuchtesMaterial> GebuchtesMaterialArray)
        {
            foreach (XmlElementVerbrauchtesMaterial Item in m_MaterialVerbrauch.GetList())
            {
                if (CCompare.CompareNoCase(Item.m_XmlLeistungGuid.Value, Leistung.m_XmlLeistungGuid.Value) == 0)
                {
                    AddGebuchtesMaterial(Leistung, GebuchtesMaterialArray, Item);
                }
            }
        }
        /// <summary>
        /// Reads only the current mode's machine list and adds results to the list supplied by the
        /// caller.
        /// </summary>
        internal void GetGebuchteMaschine(XmlElementSingleLeistung Leistung, List<CGebuchteMaschine> GebuchteMaschinenArray)
        {
            foreach (XmlElementVerbrauchteMaschine Item in m_MaschinenVerbrauch.GetList())
            {
                if (CCompare.CompareNoCase(Item.m_XmlLeistungGuid.Value, Leistung.m_XmlLeistungGuid.Value) == 0)
                {
                    AddGebuchteMaschine(Leistung, GebuchteMaschinenArray, Item);
                }
            }
        }

        /// <summary>
        /// Compares creation times taken from both file names when both can be read. If either is
        /// missing, it falls back to comparing the file names while ignoring case.
        /// </summary>
        internal int CompareDatum(CBautagebuchDoc rhs)
        {
            DateTime? lhsTime = CBautagebuchListViewItemFile.GetErstellungsDateTime(m_Filename);
            DateTime? rhsTime = CBautagebuchListViewItemFile.GetErstellungsDateTime(rhs.m_Filename);
            if (lhsTime.HasValue && rhsTime.HasValue)
            {
                return CCompare.Compare(lhsTime.Value, rhsTime.Value);
            }
            else
            {
                return CCompare.CompareNoCase(m_Filename, rhs.m_Filename);
            }
        }

        /// <summary>
        /// The text depends only on the flag: true gives the completed wording, false the pending
        /// wording.
        /// </summary>
        public static string GetTextAuszufuehrendeArbeiten(bool bAbgeschlossen)
        {
            return bAbgeschlossen ? "ausgeführte Arbeiten" : "auszuführende Arbeiten";
        }

        public string GetTextAuszufuehrendeArbeiten()
        {
            return GetTextAuszufuehrendeArbeiten(m_XmlElement_Abgeschlossen.Value);
        }

        /// <summary>
        /// In read-only mode, only the call that would set the modified flag is dropped; clearing
        /// it with false still reaches the base class.
        /// </summary>
        public override void SetModified(bool _bModified = true)
        {
            if (m_bReadOnly && _bModified)
            {
                return;
            }
            base.SetModified(_bModified);
        }

        /// <summary>
        /// In read-only mode it returns a failure result with a message and never calls the base
        /// save.
        /// </summary>
        public override CSuccessResult OnSaveDocumentNow(string _Filename)
        {
            if (m_bReadOnly)
            {
                return CSuccessResult.Fehler("Nur-Lese-Modus");
            }
            return base.OnSaveDocumentNow(_Filename);
        }
        /// <summary>
        /// Looks only at the Regie value set, whatever m_bRegiemodus is set to.
        /// </summary>
        internal bool HabeRegiearbeiten()
        {
            return m_RegiebuchWerte.m_Werte.HabeEingabe();
        }
    }

    /// <summary>
    /// Adapts the shared photo view to the CBautagebuchFotoFokuView page: the modified state and
    /// edit permission come from the parent page, not from the document.
    /// </summary>
    class CBautagebuchFotoFokuView_Helper : CDDFotoFokuView
    {
        private CBautagebuchFotoFokuView m_Parent;

        public CBautagebuchFotoFokuView_Helper(CBautagebuchFotoFokuView _Parent)
            : base(_Parent)
        {
            m_Parent = _Parent;
        }

        /// <summary>
        /// Only marks the page's OK/Cancel helper; the document itself changes later, in
        /// OnUpdateData.
        /// </summary>
        public override void SetModified()
        {
            m_Parent.m_OkCancelHelper.SetModified(true);
        }

        protected override bool KannEditieren()
        {
            return m_Parent.m_BautagebuchView.KannEditieren();
        }

        public override bool HasOptions()
        {
            return KannEditieren();
        }

        /// <summary>
        /// Without edit rights, clicking an image opens a read-only page built from the image's
        /// base64 data instead of the editing action.
        /// </summary>
        public override void OnImageClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            if (KannEditieren())
            {
                base.OnImageClicked(Item);
            }
            else
            {
                m_Parent.StartNewPage(new PageGrafikFromBase64(Item.m_ImageBase64), true);
            }

        }

        /// <summary>
        /// Without edit rights, text clicks are ignored.
        /// </summary>
        public override void OnTextClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            if (KannEditieren())
            {
                base.OnTextClicked(Item);
            }
        }
    }


    class CBautagebuchFotoFokuView : CBaseView
    {
        CBautagebuchFotoFokuView_Helper m_FotoFokuViewHelper;
        internal PageOkCancelHelper m_OkCancelHelper;
        internal CBautagebuchView m_BautagebuchView;
        CHinweisRegiestundenHelper m_HinweisRegiestunden;

        /// <summary>
        /// The helper must exist before its m_FotoDoku is filled. The fill is an XML copy of the
        /// value set chosen by m_bRegiemodus at this moment, so edits made on the page do not touch
        /// the document until OnUpdateData runs.
        /// </summary>
        internal CBautagebuchFotoFokuView(CBautagebuchView _BautagebuchView)
        {

            m_BautagebuchView = _BautagebuchView;
            m_FotoFokuViewHelper = new CBautagebuchFotoFokuView_Helper(this);
            m_FotoFokuViewHelper.m_FotoDoku.CopyFromViaXml(m_BautagebuchView.m_Bautagebuch.m_FotoDoku);
            m_OkCancelHelper = new PageOkCancelHelper(this, OnUpdateData);
        }

        /// <summary>
        /// The photo view is added through the callback passed to
        /// CHinweisRegiestundenHelper.AddContent, which also receives the document.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, Xamarin.Forms.StackLayout Parent)
        {
            CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden, Parent, m_BautagebuchView.m_Bautagebuch, () =>
            {
                Parent.Children.Add(m_FotoFokuViewHelper.GetMainView());
            });
        }

        /// <summary>
        /// Copies the edited photo data back into the set chosen by m_bRegiemodus at the time this
        /// runs, then marks the document modified, which has no effect in read-only mode. It
        /// returns a task that is already completed with an OK result.
        /// </summary>
        protected Task<CSuccessResult> OnUpdateData()
        {
            m_BautagebuchView.m_Bautagebuch.m_FotoDoku.CopyFromViaXml(m_FotoFokuViewHelper.m_FotoDoku);
            m_BautagebuchView.m_Bautagebuch.SetModified();
            return Task.FromResult(CSuccessResult.OK());
        }
    }
}
