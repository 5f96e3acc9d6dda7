/*
 * Main page of one Bautagebuch. It builds one start button per section (times, material, machines,
 * notes, internal notes, photos, Leistungen, weather, forms). Each button is labelled with its
 * item count and, where editing is allowed, carries a plus action; several sections are hidden in
 * Regiemodus. The shortcut bar toggles Regiemodus, lists size warnings and starts signing. Signing
 * goes through OnAbschliessen, which rejects a diary without data and opens
 * CBautagebuchUnterschreiben; that page calls JetztAbschliessen for the base closing step. Adds
 * from a section open the matching entry page and, on success, its list page.
 */
using LibAuftrag.Pages;
using LibAuftrag.XMLElement;
using LibAuftrag.Base;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using System;
using System.Collections.Generic;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;
using ObbeNex.Pages;
using static LibAuftrag.Base.CAuftragImageSourceFromName;
using static ObbeNex.Base.CColors;
using static ObbeNex.AssistentBase.CAssistentMainPage;
using System.Threading.Tasks;
using PelbeRen.ZeitmgmtBase.XMLElement;
using LibAuftrag.MobilFormular;
using ObbeNex.AlmeNo;
using ObbeNex.Foto;
using ObbeNex.Data;
using LibAuftrag.Wetter;
using MFXRoofbase.FotoDoku;
using static ObbeNex.Foto.CFotoHelper;

namespace LibAuftrag.DocView
{
    class CBautagebuchView : CJobBasedViewBaseWithStartButtons, ISerienaufnahme
    {
        internal CBautagebuchDoc m_Bautagebuch;
        
        /// <summary>
        /// Background of the Regiemodus button while that mode is on.
        /// </summary>
        static public readonly Color m_Orange = Color.FromHex("#FF8040");


        /// <summary>
        /// Delegates to the document; the start buttons and their plus actions depend on this
        /// answer.
        /// </summary>
        public bool KannEditieren()
        {
            return m_Bautagebuch.KannEditieren();
        }
        /// <summary>
        /// Rebuilt by BuildWarnungen each time the shortcut bar is built; OnShowWarnungen shows
        /// this same list.
        /// </summary>
        List<string> m_strWarnungen = new List<string>();

        /// <summary>
        /// Lets the base load run only on the first LadeDaten_CanBlock call, while the machine
        /// document is retried on each call until it loads.
        /// </summary>
        bool bFirstCall_LadeDaten_CanBlock = true;
        /// <summary>
        /// Null when the machine document could not be opened or its file is missing; the Maschinen
        /// section is then left out.
        /// </summary>
        CMaschinenDoc m_MaschinenDoc;

        public CBautagebuchView(CBautagebuchDoc _Doc) : base(_Doc)
        {
            m_strAbschliessen = "Unterschreiben+Abschließen";
            m_Bautagebuch = _Doc;
        }

        /// <summary>
        /// Counts done Leistungen over the order's whole list, skipping those without a Kurztext,
        /// and appends done/total when lst is non-empty. In the call from AddMainContent, lst is
        /// that same list, so 3 done of 5 gives the text followed by (3/5); an empty lst gives the
        /// bare text.
        /// </summary>
        internal string GetTextAuszufuehrend(List<XmlElementSingleLeistung> lst)
        {
            int iStatusErledigt = 0;
            foreach (XmlElementSingleLeistung o in m_Bautagebuch.m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList())
            {
                XmlElementLeistungsKurztext Kurztext = m_Bautagebuch.GetKurztext(o.m_XmlLeistungGuid.Value);
                if (Kurztext == null)
                {
                    continue;
                }
                if (Kurztext.m_XmlLeistungErledigt.Value)
                {
                    iStatusErledigt++;
                }
            }

            string strAusz = m_Bautagebuch.GetTextAuszufuehrendeArbeiten();
            if (lst.Count > 0)
            {
                return string.Format("{0} ({1}/{2})", strAusz, iStatusErledigt, lst.Count);
            }
            return strAusz;
        }
        /// <summary>
        /// Appends the count in brackets: Notizen with 4 items becomes "Notizen (4)". An empty list
        /// leaves the text unchanged.
        /// </summary>
        string GetText<T>(string Haupttext, List<T> lst)
        {
            if (lst.Count > 0)
            {
                return string.Format("{0} ({1})", Haupttext, lst.Count);
            }
            return Haupttext;
        }

        /// <summary>
        /// Sums the character lengths of each photo item's Base64 photo and sound strings and its
        /// text, then divides by 1048576 (2^20). Example: 60,000,000 characters give about 57.2,
        /// which is above the limit of 50, so a warning is added.
        /// </summary>
        void BuildWarnungen()
        {
            m_strWarnungen.Clear();
            // Foto Doku
            double BytesProMByte = 1048576.0;

            double MBytesFotoDoku = 0;
            foreach (XmlElement_ReSyncVonPC_FotoDoku_SingleItem o in m_Bautagebuch.m_FotoDoku.m_XmlSingleItemArray.GetList())
            {
                MBytesFotoDoku += o.m_XmlFotoDirektBase64.Value.Length;
                MBytesFotoDoku += o.m_XmlSoundRecordFileBase64.Value.Length;
                MBytesFotoDoku += o.m_XmlSingleText.Value.Length;
            }
            MBytesFotoDoku /= BytesProMByte;
            if (MBytesFotoDoku > 50)
            {
                m_strWarnungen.Add(string.Format("Große Fotodokumentation ({0:0.0} MB)!\nEvtl. Probleme beim Synchronisieren der Datei.\nAbhilfe: z.B. kleinere/weniger Fotos.", MBytesFotoDoku));
            }
        }
        void OnShowWarnungen()
        {
            StartNewPage(new PageShowWarnungen(m_strWarnungen), true);
        }
        /// <summary>
        /// Warnings, the Regiemodus toggle and the signature button are offered only for writable
        /// diaries; in read-only mode only the base entries are added.
        /// </summary>
        protected override void AddShortcutMenueEintraege()
        {
            bool bReadOnly = m_Bautagebuch.m_bReadOnly;
            if (!bReadOnly)
            {
                BuildWarnungen();
                if (m_strWarnungen.Count > 0)
                {
                    AddShortcutImageButton("warnung_weiss.png", new Action(OnShowWarnungen));
                }

                // Once the diary is closed, the access right no longer matters: the toggle is
                // shown only if the Regiebuch values hold input, and then even without the right.
                bool bEnable = CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeitfeld_Regie.m_Value;
                if (m_Bautagebuch.m_XmlElement_Abgeschlossen.Value)
                {
                    bEnable = m_Bautagebuch.m_RegiebuchWerte.m_Werte.HabeEingabe() ;
                }
                if (bEnable)
                {
                    CShortcutImage btn = AddShortcutImageButton("Film.png", new Action(OnToggleRegiemodus));
                    btn.BackgroundColor = m_Bautagebuch.m_bRegiemodus ? m_Orange : CColors.m_MenuBtnBk;
                }

                // Signing is offered only while the diary is still open and Regiemodus is off.
                if (!m_Bautagebuch.m_XmlElement_Abgeschlossen.Value && !m_Bautagebuch.m_bRegiemodus)
                {
                    AddShortcutImageButton("signature.png", new Action(OnAbschliessen));
                }
            }
            base.AddShortcutMenueEintraege();
        }
        /// <summary>
        /// Unless bAllowAddAlways is set, the button is left out when the diary is not editable and
        /// the list is empty. The plus action needs AddAction plus either bAllowAddAlways or
        /// editing rights. Example: a read-only diary with two notes gets a button without plus;
        /// one with no notes gets no button.
        /// </summary>
        void AddFlatStartButton_H<T>(PageWithStartButtonsStacklayoutHelper StartButtonsHelper, ImageSource imgSrc, string Text, List<T> lst, Action StartAction, Action AddAction, bool bAllowAddAlways)
        {
            if (!bAllowAddAlways)
            {
                bool bMoeglich = KannEditieren() || (lst.Count > 0);
                if (!bMoeglich)
                {
                    return;
                }
            }

            CFlatStartButtonAction add = null;
            if (AddAction != null)
            {
                if (bAllowAddAlways || KannEditieren())
                {
                    add = new CFlatStartButtonAction(CAuftragImageSourceFromName.m_ImgSrc_Plus_Blue, AddAction);
                }
            }
            StartButtonsHelper.AddFlatStartButton(Text, StartAction, imgSrc, add);
        }
        void AddFlatStartButton<T>(PageWithStartButtonsStacklayoutHelper StartButtonsHelper, ImageSource imgSrc, string Haupttext, List<T> lst, Action StartAction, Action AddAction, bool bAllowAddAlways = false)
        {
            AddFlatStartButton_H<T>(StartButtonsHelper, imgSrc, GetText(Haupttext, lst), lst, StartAction, AddAction, bAllowAddAlways);
        }
        /// <summary>
        /// Overload for labels built by a function of the list, as used for the Leistungen button.
        /// </summary>
        void AddFlatStartButton<T>(PageWithStartButtonsStacklayoutHelper StartButtonsHelper, ImageSource imgSrc, Func<List<T>, string> GetTextFct, List<T> lst, Action StartAction, Action AddAction, bool bAllowAddAlways = false)
        {
            AddFlatStartButton_H<T>(StartButtonsHelper, imgSrc, GetTextFct(lst), lst, StartAction, AddAction, bAllowAddAlways);
        }
        /// <summary>
        /// The section order is fixed here. Material needs order material data, Maschinen needs a
        /// loaded machine document with entries, and Formulare needs order forms. Interne Notizen
        /// always allows adding, even when read-only.
        /// </summary>
        protected override void AddMainContent(bool bIsHoriz, StackLayout Parent)
        {
            var StartButtonsHelper = new PageWithStartButtonsStacklayoutHelper(Parent);
            if (m_Bautagebuch.m_bReadOnly)
            {
                StartButtonsHelper.AddStartTextNormal("Hinweis: Nur-Lese-Modus");
            }

            // Stundenzettel
            AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Stundenzettel_Blue, "Stundenzettel", m_Bautagebuch.m_StdZettel.GetList(), OnStundenzettelAnzeige, OnStundenzettelAdd);

            // Material
            if (m_Bautagebuch.m_MFAuftrag.m_Data.m_XmlMaterialDatei.GetList().Count > 0)
            {
                AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Material_Blue, "Material", m_Bautagebuch.m_MaterialVerbrauch.GetList(), OnMaterialAnzeige, OnMaterialAdd);
            }
            // Maschinen
            if (m_MaschinenDoc != null)
            {
                if (m_MaschinenDoc.m_Daten.GetList().Count > 0)
                {
                    AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Maschine_Blue, "Maschinen", m_Bautagebuch.m_MaschinenVerbrauch.GetList(), OnMaschinenAnzeige, OnMaschinenAdd);
                }
            }

            // Notizen
            AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Notizen_Blue, "Notizen", m_Bautagebuch.m_XmlNotizen.GetList(), OnNotizenAnzeigen, OnNotizenAdd);
            // Interne Notizen
            AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Notizen_Blue, "Interne Notizen",
                m_Bautagebuch.m_XmlInterneNotizen.GetList(), OnInterneNotizenAnzeigen, 
                OnInterneNotizenAdd, true);

            // Fotodoku
            AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_FotoDoku_Blue, "Fotodokumentation", m_Bautagebuch.m_FotoDoku.m_XmlSingleItemArray.GetList(), OnFotodokumentationAnzeigen, OnFotodokumentationAdd);

            // In Regiemodus the Leistungen, weather, forms and stored signature are not shown.
            if (!m_Bautagebuch.m_bRegiemodus)
            {
                // Auszuführende Arbeiten
                if (m_Bautagebuch.m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList().Count > 0)
                {
                    StartButtonsHelper.AddStartAbstand();
                    AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_AuszufuehrendeArbeiten_Blue, GetTextAuszufuehrend, m_Bautagebuch.m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList(), OnZeigeLeistungen, null);
                }
                AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Wetter_Blue, "Wetter", m_Bautagebuch.m_XmlWetterArray.GetList(), OnWetterAnzeigen, OnWetterAdd);

                if (m_Bautagebuch.m_MFAuftrag.m_Data.m_XmlFormulare.GetList().Count > 0)
                {
                    AddFlatStartButton(StartButtonsHelper, CAuftragImageSourceFromName.m_ImgSrc_Notizen_Blue, "Formulare", m_Bautagebuch.m_Formulare.GetList(), OnFormulareAnzeigen, OnFormulareAdd);
                }

                // Unterschrift
                if (m_Bautagebuch.m_XmlElement_Abgeschlossen.Value && (m_Bautagebuch.m_Unterschrift.GetList().Count > 0))
                {
                    StartButtonsHelper.AddStartAbstand();
                    Parent.Children.Add(new ObbeNex.Base.CSignaturView(m_Bautagebuch.m_Unterschrift));
                }
            }
        }

        void OnZeigeLeistungen()
        {
            PageLeistungen.OnZeigeLeistungen(this, m_Bautagebuch.m_MFAuftrag, this);
        }
        /// <summary>
        /// Skips the data check in the override below; the signing page calls this once a signature
        /// was accepted.
        /// </summary>
        internal void JetztAbschliessen()
        {
            base.OnAbschliessen();
        }
        /// <summary>
        /// The base change mode runs only after the user confirms. The signature is cleared first,
        /// then the UI is rebuilt; Abbrechen leaves everything unchanged.
        /// </summary>
        protected async override void OnAenderungsModusAktivieren()
        {
            if (await DisplayAlert("ACHTUNG", "Die Unterschrift wird dabei gelöscht!", "OK", "Abbrechen"))
            {
                m_Bautagebuch.m_Unterschrift.GetList().Clear();
                base.OnAenderungsModusAktivieren();
                UpdateUI();
            }
        }
        /// <summary>
        /// Adds an internal note through the same path as the Interne Notizen plus action.
        /// </summary>
        void OnAenderungsModusNotizHinzufuegen()
        {
            OnInterneNotizenAdd();
        }
        /// <summary>
        /// Signing is refused when all thirteen counts below are zero, covering normal and
        /// Regiebuch values, Leistung progress and weather; internal notes and forms do not count.
        /// DisplayAlert is not awaited, so the method returns right away.
        /// </summary>
        protected override void OnAbschliessen()
        {
            if ((m_Bautagebuch.m_StdZettel.GetList().Count == 0) &&
                (m_Bautagebuch.m_MaterialVerbrauch.GetList().Count == 0) &&
                (m_Bautagebuch.m_MaschinenVerbrauch.GetList().Count == 0) &&
                (m_Bautagebuch.m_XmlNotizen.GetList().Count == 0) &&
                (m_Bautagebuch.m_FotoDoku.m_XmlSingleItemArray.GetList().Count == 0) &&
                (m_Bautagebuch.m_RegiebuchWerte.m_Werte.m_StdZettel.GetList().Count == 0) &&
                (m_Bautagebuch.m_RegiebuchWerte.m_Werte.m_MaterialVerbrauch.GetList().Count == 0) &&
                (m_Bautagebuch.m_RegiebuchWerte.m_Werte.m_MaschinenVerbrauch.GetList().Count == 0) &&
                (m_Bautagebuch.m_RegiebuchWerte.m_Werte.m_XmlNotizen.GetList().Count == 0) &&
                (m_Bautagebuch.m_RegiebuchWerte.m_Werte.m_FotoDoku.m_XmlSingleItemArray.GetList().Count == 0) &&
                (m_Bautagebuch.m_LeistungsKurztexteArray.GetCountErledigt() == 0) &&
                (m_Bautagebuch.m_LeistungsKurztexteArray.GetCountMengeGebucht() == 0) &&
                (m_Bautagebuch.m_XmlWetterArray.GetList().Count == 0))
            {
                DisplayAlert("Achtung","Keine Daten (Stunden, Material, ...) hinterlegt.", "Ok");
                return;
            }
            StartNewPage(new CBautagebuchUnterschreiben(this), true);
        }
        /// <summary>
        /// Returns the machine document only when it opens successfully and its file exists. Any
        /// failure or exception yields null, which AddMainContent reads as no machine data.
        /// </summary>
        internal static CMaschinenDoc InitMaschinenDoc()
        {
            try
            {
                CMaschinenDoc theDoc = new CMaschinenDoc();
                CSuccessResult Result = theDoc.OnOpenDocumentNow();
                if (!CSuccessResult.Success(Result))
                {
                    return null;
                }
                MFFSFile theFile = theDoc.GetFile();
                if (theFile == null)
                {
                    return null;
                }
                if (!theFile.Exists)
                {
                    return null;
                }
                return theDoc;
            }
            catch (Exception )
            {
            }
            return null;
        }
        protected override void LadeDaten_CanBlock()
        {
            if (m_MaschinenDoc == null)
            {
                m_MaschinenDoc = InitMaschinenDoc();
            }


            if (bFirstCall_LadeDaten_CanBlock)
            {
                bFirstCall_LadeDaten_CanBlock = false;
                base.LadeDaten_CanBlock();
            }
        }

        /// <summary>
        /// OnDoneNeueZeit is passed as the delegate so that the time list opens after a successful
        /// add.
        /// </summary>
        void OnStundenzettelAdd()
        {
            CBautagebuchStdZettelView.OnNeueZeit(this, m_Bautagebuch, OnDoneNeueZeit);
        }
        void OnStundenzettelAnzeige()
        {
            StartNewPage(new CBautagebuchStdZettelDoc(m_Bautagebuch).CreateView(), true);
        }
        private void OnDoneNeueZeit(CSuccessResult Result)
        {
            if (!CSuccessResult.Success(Result))
            {
                return;
            }
            OnStundenzettelAnzeige();
        }

        void OnMaterialAdd()
        {
            CBautagebuchMaterialView.OnNeu(this, m_Bautagebuch, OnDoneNeuesMaterial);
        }
        void OnMaterialAnzeige()
        {
            OnMaterialAnzeige_H(false);
        }
        /// <summary>
        /// The list page is pushed first. With bStarteNeueEingabe, a timer calls OnNeu on it once
        /// after 250 ms; returning false stops the timer.
        /// </summary>
        void OnMaterialAnzeige_H(bool bStarteNeueEingabe)
        {
            CBautagebuchMaterialView vw = new CBautagebuchMaterialView(m_Bautagebuch);
            StartNewPage(vw, true);
            if (bStarteNeueEingabe)
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
                {
                    vw.OnNeu();
                    return false; // nur einmal
                });
            }
        }
        /// <summary>
        /// An unsuccessful result does nothing; success opens the list with a new entry already
        /// started.
        /// </summary>
        private void OnDoneNeuesMaterial(CSuccessResult Result)
        {
            if (!CSuccessResult.Success(Result))
            {
                return;
            }
            OnMaterialAnzeige_H(true);
        }
        void OnMaschinenAdd()
        {
            CBautagebuchMaschinenView.OnNeu(this, m_Bautagebuch, OnDoneNeuesMaschinen);
        }

        void OnMaschinenAnzeige()
        {
            OnMaschinenAnzeige_H(false);
        }
        /// <summary>
        /// Same two-step start as for material: push the list page, then start a new entry on it
        /// after 250 ms.
        /// </summary>
        void OnMaschinenAnzeige_H(bool bStarteNeueEingabe)
        {
            CBautagebuchMaschinenView vw = new CBautagebuchMaschinenView(m_Bautagebuch);
            StartNewPage(vw, true);
            if (bStarteNeueEingabe)
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
                {
                    vw.OnNeu();
                    return false; // nur einmal
                });
            }
        }
        private void OnDoneNeuesMaschinen(CSuccessResult Result)
        {
            if (!CSuccessResult.Success(Result))
            {
                return;
            }
            OnMaschinenAnzeige_H(true);
        }
        /// <summary>
        /// Notes are added straight from a fresh note view through OnNeu with this page as parent,
        /// without pushing the list page.
        /// </summary>
        void OnNotizenAdd()
        {
            CBautagebuchNotizView vw = new CBautagebuchNotizView(m_Bautagebuch);
            vw.OnNeu(this);
        }
        void OnNotizenAnzeigen()
        {
            CBautagebuchNotizView vw = new CBautagebuchNotizView(m_Bautagebuch);
            StartNewPage(vw, true);
        }
        void OnInterneNotizenAdd()
        {
            CBautagebuchInterneNotizView vw = new CBautagebuchInterneNotizView(m_Bautagebuch);
            vw.OnNeu(this);
        }
        void OnInterneNotizenAnzeigen()
        {
            CBautagebuchInterneNotizView vw = new CBautagebuchInterneNotizView(m_Bautagebuch);
            StartNewPage(vw, true);
        }

        /// <summary>
        /// Series capture starts only when the camera check succeeds; otherwise nothing further
        /// happens here.
        /// </summary>
        async void OnFotodokumentationAdd()
        {
            if (! await IsCameraAvailableAndHavePermissionMitNotification())
            {
                return;
            }
            await OnSerienaufnahme(this);
        }
        async void OnFotodokumentationAnzeigen()
        {
            StartNewPage(new CBautagebuchFotoFokuView(this), true);
        }
        public PageBaseWithProgress GetMainParent()
        {
            return this;
        }
        /// <summary>
        /// New photo items go to the front of the list. The diary is marked modified and the UI
        /// refreshed only if at least one item was created.
        /// </summary>
        public async Task AddImagesFromFiles(List<CRelPath> relPathArray)
        {
            List<XmlElement_ReSyncVonPC_FotoDoku_SingleItem> NewItemList = await CDDFotoFokuView.CreateSingleItemArrayVonFotos(this, relPathArray);
            if (NewItemList.Count > 0)
            {
                m_Bautagebuch.m_FotoDoku.m_XmlSingleItemArray.GetList().InsertRange(0, NewItemList);
                m_Bautagebuch.SetModified(true);
                UpdateUI();
            }
        }

        void OnWetterAnzeigen()
        {
            StartNewPage(new PageWetterShow(this), true);
        }
        void OnWetterAdd()
        {
            StartNewPage(new PageWetterAdd(this, null), true);
        }

        void OnFormulareAnzeigen()
        {
            StartNewPage(new PageFormulareEditieren(this), true);
        }
        /// <summary>
        /// No page is pushed first; the form page object is used only to start adding a form with
        /// this view as parent.
        /// </summary>
        void OnFormulareAdd()
        {
            PageFormulareEditieren theForm = new PageFormulareEditieren(this);
            theForm.OnAddFormular(this);
        }

        /// <summary>
        /// Read-only diaries get neither change-mode menu entries nor the closed-job shortcuts
        /// below.
        /// </summary>
        protected override void AddMenueEintraege_Aenderungsmodus()
        {
            if (m_Bautagebuch.m_bReadOnly)
            {
                return;
            }
            base.AddMenueEintraege_Aenderungsmodus();
        }
        protected override void AddShortcutMenueEintraege_JobAbgeschlossen()
        {
            if (m_Bautagebuch.m_bReadOnly)
            {
                return;
            }
            base.AddShortcutMenueEintraege_JobAbgeschlossen();
        }
        /// <summary>
        /// Flipping the mode rebuilds both the shortcut bar (button colour, signature button) and
        /// the content (hidden sections).
        /// </summary>
        void OnToggleRegiemodus()
        {
            m_Bautagebuch.m_bRegiemodus = ! m_Bautagebuch.m_bRegiemodus;
            this.UpdateShortcutMenu();
            this.UpdateUI();
        }
        CHinweisRegiestundenHelper m_HinweisRegiestunden;
        /// <summary>
        /// Base content is added only through the callback given to the helper, with the cached
        /// helper passed by ref.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden, Parent,m_Bautagebuch, () => base.AddContent(bIsHoriz, Parent));
        }
    }
}
