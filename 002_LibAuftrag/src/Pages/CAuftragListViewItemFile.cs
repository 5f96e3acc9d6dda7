/*
 * CAuftragListViewItemFile wraps one order file in the list and works out how it looks from its
 * state. That state is the order status, the time it was last opened, an optional planner entry
 * and two lists of diary sync records. CAuftragListViewItemFile_BtbInfoSync takes the times of one
 * diary file, together with the sync and email times of its owning item, and writes them as text
 * lines. Colour, status text and warning image mostly branch on BinVorarbeiter, which compares the
 * name from GetNameVorarbeiter with the current user. GetDBItem looks the file up in the parent's
 * index database and gives null when there is no parent or database, or when the file is still
 * listed as not synchronised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using PelbeRen.BstPlaner.XMLElement;
using ObbeNex.Base;
using LibAuftrag.XMLElement;
using JobBasedPrgBase.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;


using Dt = ObbeNex.Base.T_Datum;
using Page = Xamarin.Forms.Page;
using ObbeNex.ValueConverter;
using LibAuftrag.Base;
using static LibAuftrag.Pages.CAuftragListViewItemFile;

namespace LibAuftrag.Pages
{
    class CAuftragListViewItemFile_BtbInfoSync
    {
        /// <summary>
        /// The sync and email times are copied from the owning item when the record is built, so
        /// they are a snapshot and do not follow later changes.
        /// </summary>
        internal DateTime? m_SyncTimeUTC;
        internal DateTime? m_SentToEmailUTC;
        internal DateTime m_DateTimeUTC;
        internal DateTime? m_ErstellungsZeit;

        /// <summary>
        /// Converts the UTC value to local time and then formats it. A null value stays null, so
        /// the line reads "bisher nicht".
        /// </summary>
        internal static void AddLineZeitstempelUTC(StringBuilder Result, string Text, DateTime? dt)
        {
            DateTime? dt2 = dt != null ? dt.Value.ToLocalTime() : default(DateTime?);
            AddLineZeitstempelNormal(Result, Text, dt2);
        }

        internal static void AddLineZeitstempelNormal(StringBuilder Result, string Text, DateTime? dt)
        {
            // Formats with the default DateTime text of the current culture.
            string Dt = dt == null ? "bisher nicht" : string.Format("{0}", dt.Value);
            // Each line starts with a newline, so calls can be chained. For example, ("Erstellt",
            // null) appends "\nErstellt: bisher nicht".
            Result.AppendFormat("\n{0}: {1}", Text, Dt);
        }

        /// <summary>
        /// The write time comes from the file as UTC, and the creation time is taken from the
        /// file's full path.
        /// </summary>
        internal CAuftragListViewItemFile_BtbInfoSync(CAuftragListViewItemFile AuftragFile, ObbeNex.AcrIOReplacement.MFFSFile BtbFile)
        {
            m_DateTimeUTC = BtbFile.GetLastWriteTimeUTC();
            m_ErstellungsZeit = CBautagebuchListViewItemFile.GetErstellungsDateTime(BtbFile.FullName);
            m_SyncTimeUTC = AuftragFile.m_SyncTimeUTC;
            m_SentToEmailUTC = AuftragFile.m_SentToEmailUTC;
        }

        internal void AddInfo(StringBuilder sb)
        {
            // The creation time is printed as it is, while the other three are treated as UTC and
            // converted to local time.
            AddLineZeitstempelNormal(sb, "Erstellt", m_ErstellungsZeit);
            // m_DateTimeUTC is not nullable, so this line always shows a time and never "bisher
            // nicht".
            AddLineZeitstempelUTC(sb, "Geändert", m_DateTimeUTC);
            AddLineZeitstempelUTC(sb, "Synchronisiert", m_SyncTimeUTC);
            AddLineZeitstempelUTC(sb, "Email", m_SentToEmailUTC);
        }
    }

    class CAuftragListViewItemFile : CListViewItemJobFile
    {
        MainPageMFAutftrag m_Parent;

        /// <summary>
        /// Any m_AuftragStatus other than zero strikes the name through. m_strZeitraum is the
        /// period text used when there is no planner entry.
        /// </summary>
        internal string m_AuftragStatusGrund = "";
        internal string m_strZeitraum = "";
        internal T_Datum m_JobDatumVon, m_JobDatumBis;
        internal int m_AuftragStatus;
        internal DateTime? m_LastOpened;

        /// <summary>
        /// When set, the planner entry takes precedence for the name from GetNameVorarbeiter, the
        /// period shown and the planner note.
        /// </summary>
        internal XmlElementBstPlaner m_ViaBstPlaner;
        internal string m_strItemKstStelle;
        /// <summary>
        /// When set, the colour counts only the diary records created on this date.
        /// </summary>
        internal T_Datum m_AnzeigeFuerDatum;
        /// <summary>
        /// GetDisplayNameColor and GetFileStatusAsText compare the counts of these two lists to
        /// tell whether every diary has been transferred.
        /// </summary>
        internal List<CAuftragListViewItemFile_BtbInfoSync> m_InfoTagebuecher = new List<CAuftragListViewItemFile_BtbInfoSync>();
        internal List<CAuftragListViewItemFile_BtbInfoSync> m_SyncInfoTagebuecher = new List<CAuftragListViewItemFile_BtbInfoSync>();

        internal CAuftragListViewItemFile(MainPageMFAutftrag _Parent, CListViewItemFile Other, bool _bIsMobilePath)
            : base(Other, _bIsMobilePath)
        {
            m_Parent = _Parent;
        }

        internal int m_CountTagebuecher
        {
            get { return m_InfoTagebuecher.Count; }
        }

        internal int m_CountSyncTagebuecher
        {
            get { return m_SyncInfoTagebuecher.Count; }
        }

        /// <summary>
        /// Dates get new T_Datum instances, but the two lists receive the same record objects, and
        /// the planner entry and display date are shared by reference. The base part is rebuilt
        /// from the same m_IFile.
        /// </summary>
        internal CAuftragListViewItemFile CreateCopy()
        {
            CAuftragListViewItemFile Copy;
            Copy = new CAuftragListViewItemFile(m_Parent, new CListViewItemFile(m_IFile), m_bIsMobilePath)
            {
                m_JobDatumVon = this.m_JobDatumVon != null ? new T_Datum(this.m_JobDatumVon) : null,
                m_JobDatumBis = this.m_JobDatumBis != null ? new T_Datum(this.m_JobDatumBis) : null,
                m_AuftragStatus = this.m_AuftragStatus,
                m_AuftragStatusGrund = this.m_AuftragStatusGrund,
                m_strZeitraum = this.m_strZeitraum,
            };

            Copy.m_InfoTagebuecher.AddRange(m_InfoTagebuecher);
            Copy.m_SyncInfoTagebuecher.AddRange(m_SyncInfoTagebuecher);
            Copy.m_LastOpened = m_LastOpened;
            Copy.m_ViaBstPlaner = m_ViaBstPlaner;

            Copy.m_strItemKstStelle = m_strItemKstStelle;
            Copy.m_AnzeigeFuerDatum = m_AnzeigeFuerDatum;

            return Copy;
        }

        /// <summary>
        /// Returns the name without its extension. GetFileNameWithExtension keeps the full name.
        /// </summary>
        public override string GetName()
        {
            return CFileHelper.GetFilenameWithoutExtension(base.GetName());
        }

        public override string GetDisplayName()
        {
            string Item = base.GetDisplayName();
            // For example, a base name "A1" with m_strItemKstStelle "12" becomes "A1 (12)".
            if (!string.IsNullOrEmpty(m_strItemKstStelle))
            {
                Item += " (" + m_strItemKstStelle + ")";
            }
            return Item;
        }

        public string GetFileNameWithExtension()
        {
            return base.GetName();
        }

        // ==============================================================
        // Farbe Arbeitstitel
        public override Color GetDisplayNameColor()
        {
            // Red comes first and applies only when a display date is set and the file was written
            // after it was last opened.
            if (m_AnzeigeFuerDatum != null &&
                m_LastOpened != null &&
                m_LastOpened < this.GetFileLastWriteTime())
            {
                return CColors.m_GetRedColor;// neue Datei nach dem letzten Oeffnen
            }

            // Checks run in this order: red, then foreground when there are no diaries, then green
            // when every diary is synced. For example, 3 diaries on the date with 2 synced falls
            // through to blue.
            if (BinVorarbeiter())
            {
                if (m_AnzeigeFuerDatum != null)
                {
                    int Count = GetCountTagebuecherAm(m_InfoTagebuecher, m_AnzeigeFuerDatum);
                    int CountSync = GetCountTagebuecherAm(m_SyncInfoTagebuecher, m_AnzeigeFuerDatum);
                    if (Count == 0) { return CColors.m_ColorForeground; }
                    if (Count == CountSync) { return CColors.m_GetGreenColor; }
                }
                else
                {
                    if (m_CountTagebuecher == 0) { return CColors.m_ColorForeground; }
                    if (m_CountTagebuecher == m_CountSyncTagebuecher) { return CColors.m_GetGreenColor; }
                }
            }
            else
            {
                // For other users, only whether the file was ever opened decides between
                // foreground and green.
                if (m_LastOpened == null) { return CColors.m_ColorForeground; }
                return CColors.m_GetGreenColor;
            }
            return CColors.m_GetBlueColor;
        }

        /// <summary>
        /// Counts the records whose creation time falls on the given date, using Compare == 0.
        /// Records without a creation time are skipped, and a null date gives 0.
        /// </summary>
        static int GetCountTagebuecherAm(List<CAuftragListViewItemFile_BtbInfoSync> Tagebuecher, T_Datum m_AnzeigeFuerDatum)
        {
            int Count = 0;
            if (m_AnzeigeFuerDatum == null) { return 0; }

            foreach (CAuftragListViewItemFile_BtbInfoSync Info in Tagebuecher)
            {
                if (Info.m_ErstellungsZeit != null &&
                    m_AnzeigeFuerDatum.Compare(new T_Datum(Info.m_ErstellungsZeit.Value)) == 0)
                {
                    ++Count;
                }
            }
            return Count;
        }

        // ==============================================================
        // Zeichensatz durchstreichen
        protected override TextDecorations GetTextDecorations()
        {
            // Any status other than zero overrides the base decoration.
            if (m_AuftragStatus != 0)
            {
                return TextDecorations.Strikethrough;
            }

            return base.GetTextDecorations();
        }

        public override bool IsShortInfoText()
        {
            return false;
        }

        // ==============================================================
        // Statustext links
        protected override string GetFileStatusAsText()
        {
            // When BinVorarbeiter is false and the file is unchanged since it was opened, the
            // result is an empty string.
            StringBuilder Inf = new StringBuilder();

            if (BinVorarbeiter())
            {
                if (this.m_CountTagebuecher == 0)
                {
                    Inf.Append("Neuer, unbearbeiteter Auftrag");
                }
                else
                {
                    // For example, 2 of 3 transferred reads "2/3 Arbeitsdokumentationen
                    // übertragen", followed by the block of four time lines for each diary.
                    Inf.AppendFormat("Auftrag wurde bearbeitet\n{0}/{1} Arbeitsdokumentationen übertragen",
                                            this.m_CountSyncTagebuecher, this.m_CountTagebuecher);
                    foreach (CAuftragListViewItemFile_BtbInfoSync Info in m_InfoTagebuecher)
                    {
                        Inf.Append("\n");
                        Info.AddInfo(Inf);
                    }
                }
            }

            // This compares with base.m_LastWriteTime, while the colour and the warning use
            // GetFileLastWriteTime(). If the first block is empty, the text starts with a newline.
            if (m_LastOpened != null && m_LastOpened < base.m_LastWriteTime)
            {
                Inf.Append("\n");
                CAuftragListViewItemFile_BtbInfoSync.AddLineZeitstempelNormal(Inf, "Zuletzt geöffnet", m_LastOpened);
                CAuftragListViewItemFile_BtbInfoSync.AddLineZeitstempelNormal(Inf, "Zuletzt vom PC synchronisiert", base.m_LastWriteTime);
                Inf.Append("\nAuftrag wurde nach dem letzten Öffnen erneut übertragen.\nEvtl. wurden wichtige Daten geändert.");
            }
            return Inf.ToString();
        }

        // ==============================================================
        // Bild links von Statustext.
        public bool m_HasJobFileImage
        {
            get { return HasJobFileImage(); }
        }

        /// <summary>
        /// Returns true unless overridden, so the image slot is always present and only its content
        /// changes.
        /// </summary>
        protected virtual bool HasJobFileImage()
        {
            return true;
        }

        public ImageSource m_JobFileImage
        {
            get
            {
                // Returns null when no warning is needed, so the slot stays empty.
                if (NeedWarnung())
                {
                    return CShortcutImage.Converter.GetImageSource("warnung.png");
                }

                return null;
            }
        }

        string GetNameVorarbeiter()
        {
            // Looks first at the planner entry, then at the index database item, and otherwise
            // returns the literal "k.A.".
            if (this.m_ViaBstPlaner != null)
            {
                return this.m_ViaBstPlaner.GetNameVorarbeiter();
            }

            CAuftragIndexDatenbankItem AuftragsIndexItem = GetDBItem();
            if (AuftragsIndexItem != null)
            {
                return AuftragsIndexItem.m_XmlVorarbeiter.GetName();
            }

            return "k.A.";
        }

        bool BinVorarbeiter()
        {
            // The comparison ignores case. Each call runs GetNameVorarbeiter again, and that may
            // query the database.
            string NutzerName = CZugangsrechtAuftrag.m_Nutzer;
            return CCompare.CompareNoCase(GetNameVorarbeiter(), NutzerName) == 0;
        }

        protected virtual bool NeedWarnung()
        {
            // Checks run in order: no diaries yet for BinVorarbeiter, then never opened, then
            // written after it was last opened.
            if (BinVorarbeiter() && m_CountTagebuecher == 0)
            {
                return true;// neuer Auftrag.
            }

            if (m_LastOpened == null)
            {
                return true;// neuer Auftrag.
            }

            if (m_LastOpened < this.GetFileLastWriteTime())
            {
                return true;// neue Datei.
            }

            return false;
        }

        // ==============================================================
        // Hintergrund des Arbeitstitels.
        public Color m_DisplayName_BKColor
        {
            get { return GetDisplayNameBKColor(); }
        }

        protected virtual Color GetDisplayNameBKColor()
        {
            // Transparent by default, so the title has no background unless a subclass overrides
            // this.
            return Color.Transparent;
        }

        // ==============================================================
        // Horizontaler Textaling fuer Datei- und Speicherzeit.
        public TextAlignment m_HorizontalTextAlignment
        {
            get { return GetHorizontalTextAlignment(); }
        }

        protected virtual TextAlignment GetHorizontalTextAlignment()
        {
            // Start by default, so file and save times align to the start unless a subclass
            // overrides this.
            return TextAlignment.Start;
        }

        public CAuftragIndexDatenbankItem GetDBItem()
        {
            if (m_Parent == null)
            {
                return null;
            }

            if (m_Parent.m_AuftragIndexDatenbank == null)
            {
                return null;
            }

            int Index;
            // A file still listed as not synchronised gets no database item, even if FindItem
            // would find one. The out Index is discarded in both lookups.
            if (m_Parent.m_AuftragIndexDatenbank.FindNotSyncItem(this.GetFileName(), out Index) != null)
            {
                return null;// nicht synchronisiert.
            }

            var x = m_Parent.m_AuftragIndexDatenbank.FindItem(this.GetFileName(), out Index);// Index ignorieren.
            if (x == null)
            {
                return null;
            }

            return x;
        }

        public override bool Match(string Suchbegriff)
        {
            // The base match runs first. After that, the search term is checked against the
            // address fields and the cost-centre text of the site found through m_BstID.
            if (base.Match(Suchbegriff)) { return true; }

            CAuftragIndexDatenbankItem AuftragsIndexItem = GetDBItem();
            if (AuftragsIndexItem != null && m_Parent != null)
            {
                if (CCommon.Contains(AuftragsIndexItem.m_BstAdresse.m_XmlName1.Value, Suchbegriff)) { return true; }
                if (CCommon.Contains(AuftragsIndexItem.m_BstAdresse.m_XmlName2.Value, Suchbegriff)) { return true; }
                if (CCommon.Contains(AuftragsIndexItem.m_BstAdresse.m_XmlName3.Value, Suchbegriff)) { return true; }
                if (CCommon.Contains(AuftragsIndexItem.m_BstAdresse.m_XmlStrasse.Value, Suchbegriff)) { return true; }
                if (CCommon.Contains(AuftragsIndexItem.m_BstAdresse.m_XmlPlz.Value, Suchbegriff)) { return true; }
                if (CCommon.Contains(AuftragsIndexItem.m_BstAdresse.m_XmlOrt.Value, Suchbegriff)) { return true; }

                XmlElementBaustellenItem Item;
                // The site lookup goes through the global CSeriennummernHelper.Current. A null
                // result just skips the cost-centre check.
                Item = CSeriennummernHelper.Current.GetBaustellenItemZuID(AuftragsIndexItem.m_BstID.Value);
                if (Item != null)
                {
                    if (CCommon.Contains(Item.m_strItemKstStelle, Suchbegriff)) { return true; }
                }

            }
            return false;
        }

        internal virtual XmlElementAuftragDate GetZeitraum()
        {
            CAuftragIndexDatenbankItem AuftragsIndexItem = GetDBItem();
            // Gives null whenever GetDBItem does, for example when the file is not yet
            // synchronised.
            if (AuftragsIndexItem == null)
            {
                return null;
            }

            return AuftragsIndexItem.m_XmlAuftragDatum;
        }

        internal virtual XmlElementAdresse GetBstAdresse()
        {
            CAuftragIndexDatenbankItem AuftragsIndexItem = GetDBItem();
            if (AuftragsIndexItem == null)
            {
                return null;
            }

            return AuftragsIndexItem.m_BstAdresse;
        }

        // ==============================================================
        // Zeitraum.
        public string m_DisplayZeitraum
        {
            get
            {
                if (this.m_ViaBstPlaner != null)
                {
                    // Joins the planner's start and end values with a hyphen, for example "A" and
                    // "B" give "A-B".
                    return this.m_ViaBstPlaner.m_XmlZeitVon.Value + "-" + this.m_ViaBstPlaner.m_XmlZeitBis.Value;
                }

                // A null period text is shown as empty. m_VisibleZeitraum hides it in that case.
                if (m_strZeitraum == null) { return ""; }
                return m_strZeitraum;
            }
        }

        public bool m_VisibleZeitraum
        {
            get
            {
                if (this.m_ViaBstPlaner != null)
                {
                    return true;
                }

                // Stays consistent with m_DisplayZeitraum: visible with a planner entry, otherwise
                // only when m_strZeitraum is not empty.
                if (string.IsNullOrEmpty(m_strZeitraum)) { return false; }
                return true;
            }
        }

        // ==============================================================
        // Planernotiz.
        public string m_PlanerNotiz
        {
            get
            {
                if (this.m_ViaBstPlaner != null)
                {
                    // Turns CRLF into LF so the note wraps the same on every platform. An empty
                    // note gives "" with no prefix.
                    string Notiz = this.m_ViaBstPlaner.m_XmlPlanerNotiz.Value.Replace("\r\n", "\n");
                    if (!string.IsNullOrEmpty(Notiz))
                    {
                        return "Planernotiz: " + Notiz;
                    }
                }

                return "";
            }
        }

        public bool m_VisiblePlanerNotiz
        {
            get
            {
                if (this.m_ViaBstPlaner == null) return false;

                // Also needs the access setting to be on, so a note can exist but stay hidden.
                if (CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeigePlanerNotiz == false) return false;

                return true;
            }
        }
    }

    /// <summary>
    /// Has no parent and a null file and directory, so GetDBItem returns null and name lookups fall
    /// back to "k.A.".
    /// </summary>
    class CAuftragListViewItemFile_TempEintrag : CAuftragListViewItemFile
    {
        internal CAuftragListViewItemFile_TempEintrag()
            : base(null, new CListViewItemFile((ObbeNex.AcrIOReplacement.MFFSFile)null, (ObbeNex.AcrIOReplacement.MFFSDirectory)null), false)
        {
        }
    }
}
