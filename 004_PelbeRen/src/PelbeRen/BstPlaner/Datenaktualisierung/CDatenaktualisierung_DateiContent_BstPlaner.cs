/*
 * Downloads planner data into local monthly planner files.
 * CDatenaktualisierung_DateiContent_BstPlaner requests one file per month over the previous,
 * current and next year, skipping months already present locally, and saves each downloaded file
 * through a planner document. When the server supports bulk transfer, it switches to
 * CSupportBulkDownload_BstPlaner. That handler receives items for many months in one response,
 * sorts them by date into one CBstPlanerDoc_Bulk per requested file, and saves all files
 * concurrently. Both paths block until saving finishes and report the first failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.WebServerDataXml;
using PelbeRen.Termine.Base;
using FenveLio.Datenaktualisierung;
using ObbeNex;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PlattformSpecific;
using WebServerBase;
using WebServerBase.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.BstPlaner.Datenaktualisierung
{
    internal class CBstPlanerDoc_Bulk : CBstPlanerDoc
    {
        /// <summary>
        /// Requested file name without extension, such as Planer_2024_03; Find matches items
        /// against it.
        /// </summary>
        internal string Filename;

        internal CBstPlanerDoc_Bulk(string _FName) : base(null)
        {
            Filename = _FName;
        }

    }

    class CSupportBulkDownload_BstPlaner : WebServerBase.Datenaktualisierung.CSupportBulkDownload
    {
        public CSupportBulkDownload_BstPlaner()
        {
            m_SupportBulkDownload = CWebServerDataXml.T_SupportBulkDownload.Baustellenplaner;
        }

        /// <summary>
        /// Maps a date to its monthly file name, e.g. year 2024 month 3 gives Planer_2024_03, and
        /// returns the first requested doc with that name, ignoring case, or null.
        /// </summary>
        CBstPlanerDoc_Bulk Find(List<CBstPlanerDoc_Bulk> BstPlanerDocArray, T_Datum Datum)
        {
            string s0 = string.Format("Planer_{0:0000}_{1:00}", Datum.Jahr, Datum.Monat);

            foreach (CBstPlanerDoc_Bulk it in BstPlanerDocArray)
            {
                if (CCompare.CompareNoCase(it.Filename, s0) == 0)
                    return it;
            }
            return null;
        }


        public override CSuccessResult OnDataLoaded_Bulk(CDownloadTaskWebServer_DateiContent DownloadTask, List<string> FNamen)
        {
            if ((DownloadTask.m_Data is CWebServerDataXml_BstPlaner) == false)
                return CSuccessResult.Fehler("Interner Fehler: keine Daten im Typ CWebServerDataXml_BstPlaner");

            CWebServerDataXml_BstPlaner Daten = DownloadTask.m_Data as CWebServerDataXml_BstPlaner;

            List<CBstPlanerDoc_Bulk> BstPlanerDocArray = new List<CBstPlanerDoc_Bulk>();

            // Every requested name gets a doc, so months that receive no items are still saved,
            // just with no items added.
            foreach (string s in FNamen)
            {
                BstPlanerDocArray.Add(new CBstPlanerDoc_Bulk(s));
            }

            foreach (PelbeRen.BstPlaner.XMLElement.XmlElementBstPlaner it in Daten.m_XmlBstPlanerDoc.GetList())
            {
                CBstPlanerDoc_Bulk BstPlanerDoc_Bulk = Find(BstPlanerDocArray, it.m_XmlDatum.Value);

                // A single item whose month was not requested aborts the whole batch before any
                // file is saved.
                if (BstPlanerDoc_Bulk == null)
                {
                    return CSuccessResult.Fehler("BstPlaner für " + it.m_XmlDatum.Value + ". Wurde aber nicht als Datei angefordert!");
                }

                BstPlanerDoc_Bulk.m_XmlData.GetList().Add(it);
            }

            var TaskList = new List<Task<CSuccessResult>>();
            foreach (var it in BstPlanerDocArray)
            {
                var FName = it.Filename + "." + it.GetProjektFilesExtension();
                TaskList.Add(it.OnSaveDocument(FName));
            }

            // All saves run concurrently, and the call blocks until every one has finished. The
            // results are then checked in request order, and the first failure is returned.
            Task.WhenAll(TaskList).Wait();

            foreach (var it in TaskList)
            {
                var r = it.Result;
                if (CSuccessResult.Success(r) == false)
                    return r;
            }

            return CSuccessResult.OK();
        }
    }

    public class CDatenaktualisierung_DateiContent_BstPlaner : CDatenaktualisierung_StammdatenDateiContent_MFBase
    {
        public CDatenaktualisierung_DateiContent_BstPlaner(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent, _Dateiliste)
        {
        }

        public override string GetBezeichnung()
        {
            return "BstPlaner Datei";
        }

        public override string GetCommand()
        {
            return "XamFileBstPlaner";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_BstPlaner;
        }

        protected override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_BstPlaner.m_MainZugang;
        }

        protected override string GetDefaultDateiname()
        {
            return null;
        }

        /// <summary>
        /// Local files live under the monthly document's base path and use its extension.
        /// </summary>
        protected override string GetSubDirName()
        {
            return CBstPlanerMonatDoc.BasePath;
        }

        protected override string GetExtension()
        {
            return CBstPlanerMonatDoc.Extension;
        }

        protected override CWebServerDataXml GetWebServerDataXml(CDownloadTask Task)
        {
            return new CWebServerDataXml_BstPlaner(Task);
        }

        /// <summary>
        /// Virtual so a derived step can save with a different planner document type.
        /// </summary>
        protected virtual CBstPlanerDoc CreateBstPlanerDoc()
        {
            return new CBstPlanerDoc(null);
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_DateiContent DownloadTask, string FName)
        {
            if ((DownloadTask.m_Data is CWebServerDataXml_BstPlaner) == false)
                return CSuccessResult.Fehler("Interner Fehler: keine Daten im Typ CWebServerDataXml_BstPlaner");

            CWebServerDataXml_BstPlaner Daten = DownloadTask.m_Data as CWebServerDataXml_BstPlaner;
            var BstPlanerpDoc = CreateBstPlanerDoc();
            BstPlanerpDoc.SetData(Daten.m_XmlBstPlanerDoc);

            // FName has no extension, so the document's own project extension is appended.
            var Saveas = FName + "." + BstPlanerpDoc.GetProjektFilesExtension();

            var task = BstPlanerpDoc.OnSaveDocument(Saveas);
            // Blocks until the save completes and then returns its result.
            task.Wait();

            return task.Result;
        }

        bool FilenameExists(IEnumerable<MFFSFile> LokalFiles, string Filename)
        {
            foreach (var Datei in LokalFiles)
            {
                if (CCompare.CompareNoCase(Datei.Name, Filename) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds every month file of last year, this year and next year that is missing locally, 36
        /// names at most; e.g. in 2024 it checks Planer_2023_01 through Planer_2025_12. Names go
        /// into the list without extension, while the local check includes it.
        /// </summary>
        protected override void AnpassenDownloadDateiliste(List<string> DownloadDateiliste, IEnumerable<MFFSFile> LokalFiles, bool bHasFiles)
        {
            var BstPlanerDoc = new CBstPlanerDoc(null);
            DateTime now = DateTime.Now;

            for (int Jahr = now.Year - 1; Jahr <= now.Year + 1; Jahr++)
            {
                for (int Monat = 1; Monat <= 12; Monat++)
                {
                    var s0 = string.Format("Planer_{0:0000}_{1:00}", Jahr, Monat);

                    if (FilenameExists(LokalFiles, s0 + "." + BstPlanerDoc.GetProjektFilesExtension()) == false)
                        DownloadDateiliste.Add(s0);
                }
            }
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropBstPlaner;
        }

        protected override void DoAktualisierung(List<string> DownloadDateiliste, List<(string, CSuccessResult)> NichtSynchronisiert)
        {
            // Set before the base run; without the server flag, m_SupportBulkDownload keeps its
            // previous value.
            if (CServerSchnittstelleDaten.m_bSupportBulkTransferTermineBstPlanerAbwesenheiten)
                m_SupportBulkDownload = new CSupportBulkDownload_BstPlaner();

           base.DoAktualisierung(DownloadDateiliste, NichtSynchronisiert);
        }
    }
}
