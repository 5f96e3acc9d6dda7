/*
 * Defines the XML change document for Bauleiter, Vorarbeiter and Mitarbeiter data of an Auftrag,
 * and the abstract base for the pages that edit them. OnUpdateData asks the subclass whether
 * anything changed, lets it fill a new CEditAuftragBaseDataDocument, and saves that document. It
 * then tells the main page at the bottom of the navigation stack to refresh and reload its
 * Auftrag. Finally it sets the flag that makes OnCloseAssistent pop to the root page instead of
 * only closing the assistant.
 */
using ObbeNex.AcrIOReplacement;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;

namespace LibAuftrag.Pages
{
    internal class CEditAuftragBaseDataDocument : CSimpleOnlyDataDocument
    {
        #region erstellte erweiterte Daten

        /// <summary>
        /// Each Habe flag says whether the paired NeueDaten value carries a change. All flags start
        /// false, so a group the subclass does not touch keeps false.
        /// </summary>
        public XmlElementDataValueBoolean m_XmlHabeNeueDaten_Bauleiter = new XmlElementDataValueBoolean(XMLName_HabeNeueDaten_Bauleiter, false);
        public XmlElementValueList_String m_XmlNeueDaten_Bauleiter = new XmlElementValueList_String(XMLName_NeueDaten_Bauleiter, "");

        public XmlElementDataValueBoolean m_XmlHabeNeueDaten_Vorarbeiter = new XmlElementDataValueBoolean(XMLName_HabeNeueDaten_Vorarbeiter, false);
        public XmlElementDataValueString m_XmlNeueDaten_Vorarbeiter = new XmlElementDataValueString(XMLName_NeueDaten_Vorarbeiter);

        public XmlElementDataValueBoolean m_XmlHabeNeueDaten_Mitarbeiter = new XmlElementDataValueBoolean(XMLName_HabeNeueDaten_Mitarbeiter, false);
        public XmlElementValueList_String m_XmlNeueDaten_Mitarbeiter = new XmlElementValueList_String(XMLName_NeueDaten_Mitarbeiter, "");

        /// <summary>
        /// HA chooses the target of the change. When true, the Auftrag is named directly by file
        /// name and Guid. When false, a BstPlaner entry is named by Guid, date and the Gesamt flag.
        /// </summary>
        public XmlElementDataValueBoolean m_XmlHabeNeueDaten_FuerAuftragDirekt = new XmlElementDataValueBoolean(XMLName_HabeNeueDaten_FuerAuftragDirekt, false);
        public XmlElementDataValueString m_XmlNeueDaten_FuerAuftragDirekt_Dateiname = new XmlElementDataValueString(XMLName_NeueDaten_FuerAuftragDirekt_Dateiname);
        public XmlElementDataValueString m_XmlNeueDaten_FuerAuftragDirekt_Guid = new XmlElementDataValueString(XMLName_NeueDaten_FuerAuftragDirekt_Guid);
        public XmlElementDataValueString m_XmlNeueDaten_BstPlaner_Guid = new XmlElementDataValueString(XMLName_NeueDaten_BstPlaner_Guid);
        public XmlElementDataValueDatum m_XmlNeueDaten_BstPlaner_Datum = new XmlElementDataValueDatum(XMLName_NeueDaten_BstPlaner_Datum);
        public XmlElementDataValueBoolean m_XmlNeueDaten_BstPlaner_Gesamt = new XmlElementDataValueBoolean(XMLName_NeueDaten_BstPlaner_Gesamt, false);

        /// <summary>
        /// Element names used in the saved XML. A renamed constant no longer matches documents
        /// saved under the old name.
        /// </summary>
        private const string XMLName_HabeNeueDaten_Bauleiter = "HB";
        private const string XMLName_NeueDaten_Bauleiter = "B";

        private const string XMLName_HabeNeueDaten_Vorarbeiter = "HV";
        private const string XMLName_NeueDaten_Vorarbeiter = "V";

        private const string XMLName_HabeNeueDaten_Mitarbeiter = "HM";
        private const string XMLName_NeueDaten_Mitarbeiter = "M";

        private const string XMLName_HabeNeueDaten_FuerAuftragDirekt = "HA";
        private const string XMLName_NeueDaten_FuerAuftragDirekt_Dateiname = "D";
        private const string XMLName_NeueDaten_FuerAuftragDirekt_Guid = "G";

        private const string XMLName_NeueDaten_BstPlaner_Guid = "BG";
        private const string XMLName_NeueDaten_BstPlaner_Datum = "BD";
        private const string XMLName_NeueDaten_BstPlaner_Gesamt = "BA";

        #endregion

        #region Startinitalisierungen

        /// <summary>
        /// The base arguments are extension "xml", folder "Temp" and name "UpdateAuftragData", the
        /// same folder and file name that GetFile creates.
        /// </summary>
        public CEditAuftragBaseDataDocument()
            : base("xml", "Temp", "UpdateAuftragData")
        {
        }

        #endregion

        #region implementierte Funktionen

        public override string GetProjektTitle()
        {
            return "Änderungsdaten";
        }

        /// <summary>
        /// Registers the same twelve elements whatever bSave and Version are, so loading and saving
        /// use one element set.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlHabeNeueDaten_Bauleiter);
            AddXmlElement(m_XmlNeueDaten_Bauleiter);

            AddXmlElement(m_XmlHabeNeueDaten_Vorarbeiter);
            AddXmlElement(m_XmlNeueDaten_Vorarbeiter);

            AddXmlElement(m_XmlHabeNeueDaten_Mitarbeiter);
            AddXmlElement(m_XmlNeueDaten_Mitarbeiter);

            AddXmlElement(m_XmlHabeNeueDaten_FuerAuftragDirekt);
            AddXmlElement(m_XmlNeueDaten_FuerAuftragDirekt_Dateiname);
            AddXmlElement(m_XmlNeueDaten_FuerAuftragDirekt_Guid);

            AddXmlElement(m_XmlNeueDaten_BstPlaner_Guid);
            AddXmlElement(m_XmlNeueDaten_BstPlaner_Datum);
            AddXmlElement(m_XmlNeueDaten_BstPlaner_Gesamt);
        }

        #endregion

    }

    internal abstract class CEditAuftragBaseView : CTabbedDialogBaseView_AssistentMode
    {
        #region gerneinsame Funktionen

        /// <summary>
        /// Subclasses report whether any tab holds a change. False makes OnUpdateData return OK
        /// without writing a document.
        /// </summary>
        protected abstract bool HasChanged();
        /// <summary>
        /// Fills the given document. A failed result stops OnUpdateData before the save.
        /// </summary>
        protected abstract CSuccessResult InitUpdateDataDoc(CEditAuftragBaseDataDocument Data);

        #endregion

        #region eigene Funktionen

        /// <summary>
        /// Written by OnUpdateData and read by OnCloseAssistent. It starts false, so closing
        /// without a saved change goes through CloseNow.
        /// </summary>
        private bool m_bPopToRootAsync;

        #endregion

        #region implementierte Funktionen

        protected override async Task<CSuccessResult> OnUpdateData()
        {
            // Nothing changed: returns success without creating or saving a file, and
            // m_bPopToRootAsync keeps its previous value.
            if (!HasChanged())
                return CSuccessResult.OK();

            CEditAuftragBaseDataDocument DataDoc = new CEditAuftragBaseDataDocument();

            CSuccessResult res = InitUpdateDataDoc(DataDoc);
            if (!CSuccessResult.Success(res))
                return res;

            res = DataDoc.OnSaveDocumentNow();
            if (!CSuccessResult.Success(res))
                return res;

            // Reset before the stack check, so the flag stays false if the main page is not found
            // below.
            m_bPopToRootAsync = false;

            // With a single page on the stack no main page is notified, but the flag is still set
            // afterwards.
            if (Navigation.NavigationStack.Count > 1)
            {
                // Index 0 is the root page. Any other page type there is reported as an internal
                // error.
                MainPageMFAutftrag PTmp1 = Navigation.NavigationStack[0] as MainPageMFAutftrag;

                if (PTmp1 == null)
                    return CSuccessResult.Fehler("interner Fehler: Hauptseite nicht gefunden.");

                // die Hauptseite soll Neuladen
                PTmp1.m_bDoAktualisierungInOnAppAppearing = true;

                // die Hauptseite soll den Auftrag neu lasden
                PTmp1.m_bUpdateAuftrag = true;
            }

            // Reached only after a successful save.
            m_bPopToRootAsync = true;

            return CSuccessResult.OK();

        }

        protected override async Task OnCloseAssistent()
        {
            // After a saved change the assistant returns all the way to the root page. Otherwise
            // it only closes itself.
            if (m_bPopToRootAsync)
            {
                // Next code line will work exactly as PopToRoot, but with optional animation
                await Navigation.PopToRootAsync(false);
            }
            else
            {
                await CloseNow();
            }
        }


        #endregion

        #region Hilfsfunktionen

        /// <summary>
        /// Returns null if the Temp directory under AppData still does not exist after
        /// CreateSubdirectory. Otherwise it returns the file object for UpdateAuftragData.xml.
        /// </summary>
        protected MFFSFile GetFile()
        {
            MFFSDirectory Dir = MFFSFileSystem.Current.AppData.CreateSubdirectory("Temp");
            if (!Dir.Exists)
                return null;
            return Dir.CreateFile("UpdateAuftragData.xml");
        }

        #endregion
    }
}
