/*
 * Shows one work-diary file in a list, where the file name ends in '_' plus an 18-digit timestamp
 * in fmtUhrzeit. The timestamp is parsed back out to build a readable date name and to sort items
 * by date. The owning page sets m_bNeedUhrzeitInName when it wants the time added to that name.
 * The sync and e-mail fields inherited from the base class colour the name green and decide
 * whether a refresh image is shown.
 */
using System;
using System.Text;
using Xamarin.Forms;
using ObbeNex.Base;

namespace LibAuftrag.Pages
{
    internal class CBautagebuchListViewItemFile : JobBasedPrgBase.Pages.CListViewItemJobFile
    {
        /// <summary>
        /// Set from outside by the list page; when true, GetName adds " HH:mm" after the date.
        /// </summary>
        internal Boolean m_bNeedUhrzeitInName;

        // Die Uhrzeit wird als yyyyMMddHHmmssffff angehängt an den Namen mit einem '_' Zeichen als Separator geschrieben
        public const string fmtUhrzeit = "yyyyMMddHHmmssffff";

        public CBautagebuchListViewItemFile(ObbeNex.AcrIOReplacement.MFFSFile _File): 
            base(_File, true)
        {
        }

        public String m_FileName
        {
            get
            {
                return GetFileName();
            }
        }

        protected override Boolean GetIsVisibleFileDate()
        {
            return true;
        }

        public static DateTime? GetErstellungsDateTime(String Filename)
        {
            DateTime? dt;
            String AName;
            if (!GetErstellungsDateTime(Filename, out dt, out AName))
                return null;
            return dt;
        }

        /// <summary>
        /// Takes the last 18 characters of the extension-less name as the timestamp and everything
        /// before the separator character as the order name, so "Haus_" plus 18 digits gives
        /// Auftragsname "Haus". Too short a name makes Substring throw, and a bad timestamp makes
        /// ParseExact throw; both are caught and give false.
        /// </summary>
        public static Boolean GetErstellungsDateTime(String Filename, out DateTime? dt, out String Auftragsname)
        {
            dt = null;
            Auftragsname = null;
            try
            {
                String filename = CFileHelper.GetFilenameWithoutExtension(Filename);
                String DateString = filename.Substring(filename.Length - CBautagebuchListViewItemFile.fmtUhrzeit.Length);
                dt = DateTime.ParseExact(DateString, CBautagebuchListViewItemFile.fmtUhrzeit, null);
                if (!dt.HasValue)
                    return false;
                // The extra -1 drops the separator character without checking that it is '_'.
                Auftragsname = filename.Substring(0, filename.Length - CBautagebuchListViewItemFile.fmtUhrzeit.Length - 1);
                return true;
            }
            catch( Exception )
            {
            }
            return false;
        }

        public DateTime? GetErstellungsDateTime()
        {
            return GetErstellungsDateTime(GetFileName());
        }

        internal Boolean HasSyncOrEmail()
        {
            return m_bSyncExists || m_bHasSentToEmail;
        }

        /// <summary>
        /// Green as soon as either a sync or a sent e-mail is recorded; otherwise the normal
        /// foreground colour.
        /// </summary>
        public override Color GetDisplayNameColor()
        {
            if (!HasSyncOrEmail())
            {
                return CColors.m_ColorForeground;
            }
            return CColors.m_GetGreenColor;
        }

        /// <summary>
        /// Builds a name like "ddd, dd. MMM yyyy" in the current culture, plus two spaces and HH:mm
        /// when requested. Names without a parsable timestamp fall back to the base name.
        /// </summary>
        public override String GetName()
        {
            DateTime? dt = GetErstellungsDateTime();
            if (dt.HasValue)
            {
                StringBuilder DateString = new StringBuilder();
                DateString.AppendFormat("{0:ddd, dd. MMM yyyy}", dt.Value);
                if (m_bNeedUhrzeitInName)
                {
                    DateString.AppendFormat("  {0:HH:mm}", dt.Value);
                }
                return DateString.ToString();
            }
            return base.GetName();
        }

        /// <summary>
        /// Sorts by date only when both items carry a timestamp; if either lacks one, both are
        /// compared by file name, ignoring case.
        /// </summary>
        internal int CompareDatum(CBautagebuchListViewItemFile rhs)
        {
            DateTime? lhs_dt = GetErstellungsDateTime();
            DateTime? rhs_dt = rhs.GetErstellungsDateTime();

            if (lhs_dt.HasValue && rhs_dt.HasValue)
            {
                return CCompare.Compare(lhs_dt.Value, rhs_dt.Value);
            }
            return CCompare.CompareNoCase(m_FileName, rhs.m_FileName);
        }

        public Boolean m_HasJobFileImage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns no image once a sync or e-mail time exists, so only files not yet synced or sent
        /// show the refresh icon.
        /// </summary>
        public ImageSource m_JobFileImage
        {
            get
            {
                if (m_SyncTimeUTC.HasValue || m_SentToEmailUTC.HasValue)
                {
                    return null;
                }
                return (CShortcutImage.Converter as ObbeNex.ValueConverter.BaseGetImageSourceFromName).GetImageSource("aktualisieren_blueonwhite.png");
            }
        }

    }
}
