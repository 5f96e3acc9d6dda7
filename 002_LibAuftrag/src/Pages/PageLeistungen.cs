/*
 * Lists the Leistungen of an order and shows, for each one, the quantities and hours booked across
 * all construction diaries of the order against its targets. It lets the user book time, material,
 * machines or quantities on the selected one. LadeDaten_CanBlock loads and sorts the diaries, and
 * GetLeistungAusBautagebuch reads each Leistung's entry and done flag from the last diary in that
 * list. GetAbsaetze filters and counts the entries, InsertPostenTexte formats each one, and
 * AfterRenderText counts the done and open ones that decide whether checkboxes appear. The
 * selected Leistung is kept in m_CurAbsatzMitleistung and selected again by GUID after each
 * re-render.
 */
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
   class PageLeistungen : PelbeRen.Dokument.DocView.CDokView_MitPos
   {
      private LibAuftrag.DocView.CMFAuftragDoc m_MFAuftrag;
      internal LibAuftrag.DocView.CBautagebuchView                  m_BtbView;
      internal     List<LibAuftrag.DocView.CBautagebuchDoc> m_AlleBautagebuecherZuAuftrag;

      /// <summary>
      /// Leistungen listed even when completed entries are hidden; GetAbsaetze checks it, and
      /// switching to the only-open view clears it.
      /// </summary>
      internal   List<LibAuftrag.XMLElement.XmlElementSingleLeistung>       m_ImmerAnzeigen = new List<LibAuftrag.XMLElement.XmlElementSingleLeistung>();

      /// <summary>
      /// Whether completed Leistungen are listed. It starts true when there is no diary view or the
      /// diary cannot be edited, and OnToogleShowErledigt flips it.
      /// </summary>
      private bool                                        m_bShowErledigt;
      /// <summary>
      /// AfterRenderText sets these done and open counts over the Leistungen that have an entry in
      /// the last diary, and m_bShowCheckboxes reads them.
      /// </summary>
      internal int                                        m_CountAbgeschlossen;
      internal int                                        m_CountOffen;

      /// <summary>
      /// GetAbsaetze sets these counts over every Leistung, including those hidden from the list,
      /// and the done label shows them.
      /// </summary>
      internal int                                        m_ErledigteEintraege;
      internal int                                        m_UnerledigteEintraege;

      private Label                                       m_lblErledigtInformation;
            
      private XmlElementAbsatzItem_MitLeistung         m_CurAbsatzMitleistung;


      private CShortcutImage       m_BtnMaterial;
      private CShortcutImage       m_BtnMaschine;
      private CShortcutImage       m_BtnZeit;

      private CShortcutImage       m_BtnMenge;


      private CShortcutImage       m_BtnInformation;

      /// <summary>
      /// Number of decimal places for every quantity and hour value on this page and in the
      /// quantity dialog.
      /// </summary>
      internal static int AnzahlNK = 2;


      public PageLeistungen(LibAuftrag.DocView.CMFAuftragDoc           _Doc, 
                            LibAuftrag.DocView.CBautagebuchView        _BtbView)
         : base(((PelbeRen.Dokument.Base.CDocumentTyp)PelbeRen.Dokument.Base.CDocumentTypArray.GetArrayCompleteOhneTrenner().DocumentTyp_ANG).CreateDoc() as PelbeRen.Dokument.DocView.CDokumentDoc_MitPos)
      {
         m_bAlwaysShowToolbarUnten = _BtbView != null;

         m_bShowErledigt = _BtbView is null || !_BtbView.KannEditieren();
         m_bAnsichtVerdichtet = LibAuftrag.Base.CMainViewDarstellungDaten.m_bAnsichtVerdichtet;

         m_MFAuftrag    = _Doc;
         m_BtbView      = _BtbView;

         // The toolbar adds its information button only when a diary view exists, so without one a
         // tap opens the information page directly.
         if (m_BtbView is null)
         {
            m_ListView.ItemTapped += OnItemTapped_ShowDirect;
         }
      }
      public override string GetPageSubTitle()
      {
         return LibAuftrag.DocView.CBautagebuchDoc.GetTextAuszufuehrendeArbeiten(m_BtbView is null ? false : m_bAbgeschlossen);
      }
      protected override void LadeDaten_CanBlock()
      {
         // The diaries are sorted with CompareDatum so that the last element is the one
         // GetLeistungAusBautagebuch treats as current.
         m_AlleBautagebuecherZuAuftrag = m_MFAuftrag.GetAlleBautagebuecherNow(m_BtbView);
         m_AlleBautagebuecherZuAuftrag.Sort(delegate (LibAuftrag.DocView.CBautagebuchDoc lhs, LibAuftrag.DocView.CBautagebuchDoc rhs)
         {
            return lhs.CompareDatum(rhs);
         });

         base.LadeDaten_CanBlock();
      }
      private LibAuftrag.XMLElement.XmlElementLeistungsKurztext GetLeistungAusBautagebuch(LibAuftrag.XMLElement.XmlElementSingleLeistung Item)
      {
         // Null means the Leistung has no entry, and callers then treat it as not done.
         if (m_AlleBautagebuecherZuAuftrag.Count == 0)
            return null;

         return m_AlleBautagebuecherZuAuftrag[m_AlleBautagebuecherZuAuftrag.Count - 1].GetKurztext(Item.m_XmlLeistungGuid.Value);
      }
      protected override bool ShowAbsatz(PelbeRen.Dokument.XMLElement.XmlElementAbsatzItem xmlAbsatz)
      {
         return true;
      }
      protected override List<PelbeRen.Dokument.XMLElement.XmlElementAbsatzItem> GetAbsaetze()
      {
         List<PelbeRen.Dokument.XMLElement.XmlElementAbsatzItem> erg = new List<PelbeRen.Dokument.XMLElement.XmlElementAbsatzItem>();

         // One pass builds the paragraphs and counts done and open Leistungen. Example: with five
         // Leistungen, two of them done in the last diary and completed ones hidden, three
         // paragraphs are returned and the label reads 2/5 erledigt.
         m_ErledigteEintraege   = 0;
         m_UnerledigteEintraege = 0;

         foreach (var item in m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList())
         {
            var absatz = new XmlElementAbsatzItem_MitLeistung(item, m_MFAuftrag.m_Data.m_Leistungen.m_XmlMitZeitbedarf.Value);

            var kurztext = GetLeistungAusBautagebuch(item);
            if (kurztext is not null && kurztext.m_XmlLeistungErledigt.Value)
            {
               m_ErledigteEintraege++;

               // A completed Leistung is still counted, but its paragraph is skipped unless
               // completed ones are shown or it is listed in m_ImmerAnzeigen.
               if (!m_bShowErledigt && !m_ImmerAnzeigen.Contains(item))
                  continue;
            }
            else
            {
               m_UnerledigteEintraege++;
            }

            absatz.m_XmlTyp.Value = 102;
            string LeistungsText = item.m_XmlPosten.m_XmlLText.Value;
            // Every "$$" in the long text is replaced by the Leistung's variant name.
            absatz.m_XmlText.Value = LeistungsText.Replace("$$", item.GetVariantenname());

            erg.Add(absatz);
         }
         return erg;
      }

      internal void UpdateErledigtInformationText()
      {
         if (m_lblErledigtInformation is not null)
         {
            m_lblErledigtInformation.Text = $"{m_ErledigteEintraege}/{m_ErledigteEintraege + m_UnerledigteEintraege} erledigt";
         }
      }

      protected override void AddContent(bool bIsHoriz, StackLayout Parent)
      {
         // The label is created on the first call only; later calls add the same instance again
         // after the base content.
         if (m_lblErledigtInformation is null)
         {
            m_lblErledigtInformation = CCommon.CreateTextLabel("");
            m_lblErledigtInformation.HorizontalTextAlignment = TextAlignment.Center;
         }
         base.AddContent(bIsHoriz, Parent);
         Parent.Children.Add(m_lblErledigtInformation);
      }

      private void OnItemTapped_ShowDirect(object sender, ItemTappedEventArgs e)
      {
         // The tap acts only when OnItemSelected has set a Leistung paragraph as current.
         if (m_CurAbsatzMitleistung is not null)
         {
            OnShowInformation();
         }
      }
      protected override void OnItemSelected(PelbeRen.Dokument.DocView.CTextZeile Zeile)
      {
         var curZeile = Zeile as PelbeRen.Dokument.DocView.CAbsatzTextZeile;

         // A line that is not a paragraph line, or that carries no Leistung, yields null, so
         // AddShortcutMenueEintraege adds no Leistung buttons.
         var NeuerAbsatz = curZeile?.m_XmlAbsatz as XmlElementAbsatzItem_MitLeistung;
         // The menu is rebuilt only when the selected Leistung changes.
         if (NeuerAbsatz != m_CurAbsatzMitleistung)
         {
            m_CurAbsatzMitleistung = NeuerAbsatz;
            UpdateShortcutMenu();
         }
      }
      protected override async Task OnAfterAppearing()
      {
         await base.OnAfterAppearing();

         // Selects the remembered Leistung again by matching its GUID against the rendered lines.
         if (m_CurAbsatzMitleistung is not null)
         {
            SelectLeistung(m_CurAbsatzMitleistung.m_Leistung.m_XmlLeistungGuid.Value);
         }
      }

      static private string GetTextAnsichtErledigtFlag(bool bAnsichtErledigt)
      {
         return bAnsichtErledigt ? "auch erledigt" : "nur offen";
      }

      protected override void AddMenueEintraege()
      {
         AddMenuAnsichtVerdichtetLayout();

         if (m_BtbView != null)
         {
            if (m_BtbView.KannEditieren())
            {
               AddMenuButton("alles erledigt", OnAllesErledigt, false);
            }
            // The label names the view the button switches to; while completed entries are shown
            // it reads "Ansicht nur offen".
            AddMenuButton($"Ansicht {GetTextAnsichtErledigtFlag(!m_bShowErledigt)}", OnToogleShowErledigt, false);
         }
      }
      private void OnToogleShowErledigt()
      {
         m_bShowErledigt = !m_bShowErledigt;
         // Clearing the list means the only-open view hides every completed Leistung.
         if (!m_bShowErledigt)
            m_ImmerAnzeigen.Clear();
         UpdateText();
      }
      public override bool ZeigePreise() => false;

      protected override void InsertPostenTexte(List<PelbeRen.Dokument.DocView.CTextZeile> TextZeilen, PelbeRen.Dokument.XMLElement.XmlElementAbsatzItem XmlAbsatz, double LineWidth)
      {
         // Only Leistung paragraphs are expected here; anything else trips the assert and adds no
         // lines.
         if (XmlAbsatz is not XmlElementAbsatzItem_MitLeistung mobilLeistung)
         {
            CObject.ASSERT(false);
            return;
         }

         // Booked sums come from all diaries of the order, while the done flag comes only from the
         // last diary.
         var PosHelper = new CGebuchteZeitenMengenUndMaterialHelper(mobilLeistung.m_Leistung, m_AlleBautagebuecherZuAuftrag);

         double IstMenge      = PosHelper.m_SummeGebuchteMengen;
         double SollMenge     = mobilLeistung.m_Leistung.m_XmlSollMenge.Value;

         double GebuchteStd   = PosHelper.m_SummeGebuchteStundenOhnePause;
         double GebuchteSollStunden = mobilLeistung.m_Leistung.m_XmlZeitInStunden.Value;


         string MengenText;
         string ZeitText;

         var itemKurztext = GetLeistungAusBautagebuch(mobilLeistung.m_Leistung);

         // In a closed view, a completed Leistung with no booked quantity gets no quantity text;
         // the 0.001 tolerance treats tiny sums as zero.
         if (m_bAbgeschlossen && itemKurztext is not null && itemKurztext.m_XmlLeistungErledigt.Value && Math.Abs(IstMenge) < 0.001)
         {
            MengenText = "";
         }
         else
         {
            // Example: 12 booked of a target of 10 with unit m gives "12 / 10 m" with AnzahlNK
            // decimals, and the colour check below turns the line red.
            MengenText = string.Format("{0} / {1} {2}", IstMenge.FormatLocale(AnzahlNK, true), SollMenge.FormatLocale(AnzahlNK, true), mobilLeistung.m_Leistung.m_XmlPosten.m_XmlMass.Value);
         }

         // Hours show as booked over target only when the Leistung has a time requirement;
         // otherwise booked hours appear alone, and only when they are nonzero.
         if (m_bAbgeschlossen && itemKurztext is not null && itemKurztext.m_XmlLeistungErledigt.Value && Math.Abs(GebuchteStd) < 0.001)
         {
            ZeitText = "";
         }
         else if (mobilLeistung.m_bMitZeitbedarf)
         {
            ZeitText = string.Format("{0} / {1} h", GebuchteStd.FormatLocale(AnzahlNK, true), GebuchteSollStunden.FormatLocale(AnzahlNK, true));
         }
         else if (Math.Abs(GebuchteStd) > 0.001)
         {
            ZeitText = string.Format("{0} h", GebuchteStd.FormatLocale(AnzahlNK, true));
         }
         else
         {
            ZeitText = "";
         }
         // With no quantity or hour text and no checkboxes, no line is added; with checkboxes the
         // text "erledigt" keeps a line for the checkbox.
         if (string.IsNullOrWhiteSpace(MengenText) && string.IsNullOrWhiteSpace(ZeitText) && !m_bShowCheckboxes)
         {
            return;
         }
         else if (string.IsNullOrWhiteSpace(MengenText) && string.IsNullOrWhiteSpace(ZeitText) && m_bShowCheckboxes)
         {
            MengenText = "erledigt";
         }

         Xamarin.Forms.Color FarbText = CColors.m_ColorForeground;
         // Overbooking quantity or hours wins over green, so a completed but overbooked Leistung
         // stays red.
         if (IstMenge > SollMenge || GebuchteStd > GebuchteSollStunden)
         {
            FarbText = CColors.m_GetRedColor;
         }
         else if (itemKurztext is not null && itemKurztext.m_XmlLeistungErledigt.Value)
         {
            FarbText = CColors.m_GetGreenColor;
         }

         if (m_bShowCheckboxes && !string.IsNullOrWhiteSpace(MengenText))
         {
            MengenText = $" {MengenText}";
         }

         // When only hours exist, they move into the first text slot.
         if (string.IsNullOrWhiteSpace(MengenText) && !string.IsNullOrWhiteSpace(ZeitText))
         {
            MengenText = ZeitText;
            ZeitText = "";
         }

         // Both lines are inserted at index 0, so the checkbox line comes first and the position
         // type line, if any, follows it, ahead of the lines already in the list.
         if (!mobilLeistung.m_Leistung.IstPositionsTypNormal())
         {
            TextZeilen.Insert(0, new CAbsatzTextZeile_MitFarbe(Color.DarkRed, "", mobilLeistung.m_Leistung.GetMobilLeistungPositionsTypAlsText(), mobilLeistung));
         }

         var NeueTextZeile = new CAbsatzTextZeile_MitFarbeUndCheckbox(this, FarbText, MengenText, ZeitText, mobilLeistung, itemKurztext);
         TextZeilen.Insert(0, NeueTextZeile);
      }

      /// <summary>
      /// Checkboxes show while the diary can be edited, or in a closed view when both done and open
      /// counts are nonzero.
      /// </summary>
      internal bool m_bShowCheckboxes => !m_bAbgeschlossen || (m_CountAbgeschlossen != 0 && m_CountOffen != 0);

      /// <summary>
      /// Closed means there is no diary view or the diary cannot be edited.
      /// </summary>
      public bool m_bAbgeschlossen => m_BtbView is null ? true : !m_BtbView.KannEditieren();

      protected override void AddShortcutMenueEintraege()
      {
         // Refreshes the done label each time the shortcut menu is rebuilt.
         UpdateErledigtInformationText();

         if (m_CurAbsatzMitleistung is not null)
         {
            // Booking buttons appear only in an editable diary, and only for a Leistung whose
            // entry in the last diary exists and is not marked done.
            if (!m_bAbgeschlossen && m_BtbView is not null)
            {
               var itemKurztext = GetLeistungAusBautagebuch(m_CurAbsatzMitleistung.m_Leistung);
               if (itemKurztext is not null && !itemKurztext.m_XmlLeistungErledigt.Value)
               {
                  m_ToolbarUnten.AddShortcutImageButton(ref m_BtnZeit, LibAuftrag.Base.CAuftragImageSourceFromName.m_ImgSrc_ZeitNeu, BucheZeitAufLeistung);

                  var MatVar = m_CurAbsatzMitleistung.m_Leistung.GetMaterialvariante();
                  // The material button needs at least one material in the variant; the machine
                  // button below needs at least one machine on the position.
                  if (MatVar is not null && MatVar.m_XmlMaterialArray.GetList().Count > 0)
                  {
                     m_ToolbarUnten.AddShortcutImageButton(ref m_BtnMaterial, LibAuftrag.Base.CAuftragImageSourceFromName.m_ImgSrc_MaterialNeu, BucheMaterialAufLeistung);
                  }

                  if (m_CurAbsatzMitleistung.m_Leistung.m_XmlPosten.m_XmlMaschinenArray.GetList().Count > 0)
                  {
                     m_ToolbarUnten.AddShortcutImageButton(ref m_BtnMaschine, LibAuftrag.Base.CAuftragImageSourceFromName.m_ImgSrc_MaschineNeu, BucheMaschineAufLeistung);
                  }

                  m_ToolbarUnten.AddShortcutImageButton(ref m_BtnMenge, LibAuftrag.Base.CAuftragImageSourceFromName.m_ImgSrc_MengeEingabe, OnEingabeMenge);
               }
            }

            if (m_BtbView is not null)
            {
               m_ToolbarUnten.AddShortcutImageButton(ref m_BtnInformation, "information.png", OnShowInformation);
            }
         }
      }

      // gibt true zurück, wenn Absatz gefunden
      private bool SelectLeistung(string Guid)
      {
         // Searches the rendered lines for the paragraph whose Leistung GUID matches. If none
         // matches, it selects the first line, or nothing when the list is empty, and returns
         // false.
         foreach (var EineZeile in m_TextZeilenArray)
         {
            if (EineZeile is PelbeRen.Dokument.DocView.CAbsatzTextZeile)
            {
               var MFZeile = EineZeile as PelbeRen.Dokument.DocView.CAbsatzTextZeile;
               
               if (MFZeile.m_XmlAbsatz is XmlElementAbsatzItem_MitLeistung && (MFZeile.m_XmlAbsatz as XmlElementAbsatzItem_MitLeistung).m_Leistung.m_XmlLeistungGuid.Value.Equals(Guid))
               {
                  m_ListView.SelectedItem = EineZeile;
                  return true;
               }
            }
         }

         if (m_TextZeilenArray.Count > 0)
         {
            m_ListView.SelectedItem = m_TextZeilenArray[0];
         }
         else
         {
            m_ListView.SelectedItem = null;
         }

         return false;
      }

      private async Task UpdateText()
      {
         // The GUID is read before rendering so the same Leistung can be selected among the new
         // lines.
         string LeistungGuid = m_CurAbsatzMitleistung?.m_Leistung.m_XmlLeistungGuid.Value;

         await RenderTextNow();

         SelectLeistung(LeistungGuid);
         // Rebuilding the menu after the selection also refreshes the done label.
         AddShortcutMenueEintraege();
      }
      private async void OnAllesErledigt()
      {
         if (m_BtbView is not null)
         {
            // Marks as done every Leistung that has an entry in the last diary; Leistungen without
            // one stay unchanged.
            foreach (var PosLeistung in m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList())
            {
               var kurztext = GetLeistungAusBautagebuch(PosLeistung);
               if (kurztext is not null)
               {
                  kurztext.m_XmlLeistungErledigt.Value = true;
               }
            }

            // Flags the diary as modified once, then renders the list again.
            m_BtbView.m_Bautagebuch.SetModified(true);
            await UpdateText();
         }
      }
      private void OnShowInformation()
      {
         if (m_CurAbsatzMitleistung is not null)
         {
            // Opens the detail page with all diaries and with the time-requirement flag of the
            // current paragraph.
            StartNewPage(new PageLeistung(this, m_BtbView, m_AlleBautagebuecherZuAuftrag, m_CurAbsatzMitleistung.m_Leistung, m_CurAbsatzMitleistung.m_bMitZeitbedarf), true);
         }
      }
      private void BucheZeitAufLeistung()
      {
         if (m_CurAbsatzMitleistung is not null)
         {
            // This handler and the two material and machine handlers below are reached only from
            // toolbar buttons, which are added only when a diary view exists.
            PageLeistung.BucheZeitAufLeistung(this, m_BtbView.m_Bautagebuch, m_CurAbsatzMitleistung.m_Leistung);
         }
      }
      private void BucheMaterialAufLeistung()
      {
         if (m_CurAbsatzMitleistung is not null)
         {
            PageLeistung.BucheMaterialAufLeistung(this, m_BtbView.m_Bautagebuch, m_CurAbsatzMitleistung.m_Leistung);
         }
      }

      private void BucheMaschineAufLeistung()
      {
         if (m_CurAbsatzMitleistung is not null)
         {
            PageLeistung.BucheMaschineAufLeistung(this, m_BtbView.m_Bautagebuch, m_CurAbsatzMitleistung.m_Leistung);
         }
      }
      
      private void OnEingabeMenge()
      {
         if (m_BtbView is null)
            return;

         if (m_CurAbsatzMitleistung is null)
            return;

         // The quantity is stored on the Leistung's entry in the last diary; without that entry no
         // dialog opens.
         var Data = GetLeistungAusBautagebuch(m_CurAbsatzMitleistung.m_Leistung);
         if (Data is null)
            return;

         var PosHelper = new CGebuchteZeitenMengenUndMaterialHelper(m_CurAbsatzMitleistung.m_Leistung, m_AlleBautagebuecherZuAuftrag);

         double IstMenge = PosHelper.m_SummeGebuchteMengen;

         double SollMenge = m_CurAbsatzMitleistung.m_Leistung.m_XmlSollMenge.Value;
         // Remaining quantity to reach the target. Example: a target of 10 with 8 booked across
         // all diaries gives 2, which the dialog offers as an extra button.
         double MengeDenNochEigebenWerdenMuss = SollMenge - IstMenge;

         string VormengenTitel = "";
         double Vormenge = Data.m_XmlIstMenge.Value;
         // Vormenge is the last diary's own quantity, and Mengenkorrektur is the part booked in
         // other diaries. Example: with 8 booked in total and 3 in this diary, the dialog gets 5
         // and 3.
         double Mengenkorrektur = IstMenge - Vormenge;

         var m_Input = new CDialogDoubleInputDirectMitVormenge(Mengenkorrektur, Vormenge, VormengenTitel, Data.m_XmlMass.Value);

         if (Math.Abs(MengeDenNochEigebenWerdenMuss) > 0.0001)
         {
            m_Input.m_strZusaetzlicherMengenButton = $"{MengeDenNochEigebenWerdenMuss.FormatLocale(AnzahlNK, true)}";
         }

         m_Input.m_AnzahlNachkommastellen = AnzahlNK;
         m_Input.OnNewValue += delegate (object o, double neueMengenAenderung)
         {
            // This diary's quantity becomes the dialog's Vormenge plus the entered change; the
            // list is then rendered again without awaiting.
            Data.m_XmlIstMenge.Value = m_Input.m_Vormenge + neueMengenAenderung;
            m_BtbView.m_Bautagebuch.SetModified(true);

#pragma warning disable CS4014    // wegen await
            UpdateText();
#pragma warning restore CS4014
         };
         // Signs are accepted, so the dialog can take negative corrections.
         m_Input.DoSupportVorzeichen();
         ShowDialog(m_Input);
      }

      internal static void OnZeigeLeistungen(PageBaseWithProgress Main,
                                             LibAuftrag.DocView.CMFAuftragDoc        MFAuftrag,
                                             LibAuftrag.DocView.CBautagebuchView        BtbView)
      {
         Main.StartNewPage(new PageLeistungen(MFAuftrag, BtbView), true);
      }

      protected override void AfterRenderText()
      {
         // Recounts after each render over the paragraphs from GetAbsaetze, which also recomputes
         // the label counters. Leistungen without an entry in the last diary count as neither done
         // nor open.
         m_CountAbgeschlossen = 0;
         m_CountOffen = 0;

         foreach (var xmlAbsatz in GetAbsaetze())
         {
            if (ShowAbsatz(xmlAbsatz))
            {
               if (xmlAbsatz is XmlElementAbsatzItem_MitLeistung xmlLeistung)
               {
                  var kurztext = GetLeistungAusBautagebuch(xmlLeistung.m_Leistung);
                  if (kurztext is not null)
                  {
                     if (kurztext.m_XmlLeistungErledigt.Value)
                        m_CountAbgeschlossen++;
                     else
                        m_CountOffen += 1;
                  }
               }
            }
         }
      }

      public async override Task OnToogleAnsichtVerdichtet()
      {
         await base.OnToogleAnsichtVerdichtet();

         // Stores the compact-view choice in the shared setting, which the constructor reads for
         // new pages.
         LibAuftrag.Base.CMainViewDarstellungDaten.m_bAnsichtVerdichtet = m_bAnsichtVerdichtet;
      }
   }
}
