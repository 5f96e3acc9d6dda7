/*
 * Update step for the office call list. The download task carries the reset flag. When data
 * arrives, Uebernehmen reads the stored list unless a reset was requested or no file exists,
 * appends each fetched call that is not already present, and saves.
 * CAktualisierungDirect_Anrufliste registers this single step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Anrufmonitor.DownloadTask;
using PelbeRen.Anrufmonitor.XMLElement;
using PelbeRen.Datenaktualisierung;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Anrufmonitor.Datenaktualisierung
{
    /// <summary>
    /// Fetches the new office calls and adds them to the stored list (newest first, at most 1000);
    /// a full reset replaces the list.
    /// </summary>
    public class CDatenaktualisierung_Anrufliste : CDatenaktualisierung_MFBase<CDownloadTaskWebServer_Anrufe>
    {
        public CDatenaktualisierung_Anrufliste(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "Anrufe Büro";
        }

        static bool IstGleich(XmlElementAnrufItem a, XmlElementAnrufItem b)
        {
            // All three values must match. For example, two calls with the same time and number
            // but different participants are both kept.
            return a.m_XmlTimestamp.Value == b.m_XmlTimestamp.Value && a.m_XmlRufnummer.Value == b.m_XmlRufnummer.Value && a.m_XmlTeilnehmer.Value == b.m_XmlTeilnehmer.Value;
        }

        /// <summary>Merges the fetched calls into the stored list and saves it.</summary>
        public static CSuccessResult Uebernehmen(CAnruflisteDoc Doc, XmlElementAnrufItemArray Neu, bool bResetAll)
        {
            // With bResetAll, or when no file is stored, the old file is not read, and the saved
            // list starts from the document as constructed.
            if (!bResetAll && Doc.GetFile().Exists)
            {
                CSuccessResult Res = Doc.OnOpenDocumentNow();
                // A failed read returns its error before any save, so an unreadable file is not
                // overwritten.
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            List<XmlElementAnrufItem> Liste = Doc.m_Anrufe.GetList();
            foreach (XmlElementAnrufItem Anruf in Neu.GetList())
            {
                // Each new call is also checked against calls already added in this loop. If a
                // fetched batch contains the same call twice, only the first is kept.
                if (!Liste.Exists(a => IstGleich(a, Anruf)))
                    Liste.Add(Anruf);
            }
            Doc.m_Anrufe.UpdateDataArray();
            return Doc.OnSaveDocumentNow();
        }

        protected override CDownloadTaskWebServer_Anrufe CreateDownloadTask()
        {
            // The reset flag is set on the download task when it is created.
            return new CDownloadTaskWebServer_Anrufe { bResetAll = m_bResetAll };
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Anrufe DownloadTask)
        {
            // A new document is made for each answer, so no list is carried over from an earlier
            // update.
            return Uebernehmen(new CAnruflisteDoc(), DownloadTask.m_XmlData.m_Anrufe, m_bResetAll);
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropAnrufliste;
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_Anrufliste;
        }
    }

    /// <summary>Direct update of the call list: only the call list step.</summary>
    public class CAktualisierungDirect_Anrufliste : CAktualisierungDirect
    {
        static public CDatenaktualisierung_Anrufliste AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var A = new CDatenaktualisierung_Anrufliste(AssistentSchritt);
            Liste.Add(A);
            // The step is returned so a caller can keep a reference to it.
            return A;
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
