/*
 * Gathers the data updates run by the MF Mobil assistant step. The static helper lets each module
 * add its direct update through AddTo and appends further update objects owned by the step. Six
 * updates are added only for web-server connections. The photo documentation update is also put on
 * the step's wait list. The step class calls the helper with index-DB refresh set to Ja.
 */
using PelbeRen.Abwesenheiten.Datenaktualisierung;
using PelbeRen.BstPlaner.Datenaktualisierung;
using PelbeRen.FotoDoku.Datenaktualisierung;
using PelbeRen.Kunden.Datenaktualisierung;
using PelbeRen.Posten.Datenaktualisierung;
using ObbeNex.AssistentBase;
using System;
using System.Collections.Generic;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;

namespace PelbeRen.Assistenten
{
	public static class CMFMobilAktualisierungen
	{
		public static void AppendAlleMFMobilAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt
	, List<CDatenaktualisierungBase> Array
	, Dokument.Base.T_AktualisiereIndexDB AktualisiereIndexDB
	)
		{
			Termine.Datenaktualisierung.CAktualisierungDirect_Termin.AddTo(AssistentSchritt, Array);
			var FotoDokuAktualisierung = FotoDoku.Datenaktualisierung.CAktualisierungDirect_FotoDoku.AddTo(AssistentSchritt, Array);
			// The photo documentation update returned by AddTo also goes into
			// m_WaitForDatenaktualisierungen; no other update here does.
			AssistentSchritt.m_WaitForDatenaktualisierungen.Add(FotoDokuAktualisierung);
			CAktualisierungDirect_Kunden.AddTo(AssistentSchritt, Array);
			CAktualisierungDirect_Posten.AddTo(AssistentSchritt, Array);
			Material.Datenaktualisierung.CAktualisierungDirect_Material.AddTo(AssistentSchritt, Array);
			// Only the document update receives the AktualisiereIndexDB choice passed into this
			// method.
			Dokument.Datenaktualisierung.CAktualisierungDirect_AlleDocumente.AddTo(AssistentSchritt, Array, AktualisiereIndexDB);
			InterneMail.Datenaktualisierung.CAktualisierungDirect_IMail.AddTo(AssistentSchritt, Array);
			ZeitmgmtStdZettel.Datenaktualisierung.CAktualisierungDirect_StdZettel.AddTo(AssistentSchritt, Array);
			ZeitmgmtStdZettelGes.Datenaktualisierung.CAktualisierungDirect_StdZettelGes.AddTo(AssistentSchritt, Array);
			ZeitmgmtZeitliste.Datenaktualisierung.CAktualisierungDirect_Zeitliste.AddTo(AssistentSchritt, Array);
			Prospekte.Datenaktualisierung.CAktualisierungDirect_Prospekte.AddTo(AssistentSchritt, Array);
			Anrufmonitor.Datenaktualisierung.CAktualisierungDirect_Anrufliste.AddTo(AssistentSchritt, Array);

			// Holiday and master-data updates are constructed directly and added for every
			// connection type.
			Array.Add(new Termine.Datenaktualisierung.CDatenaktualisierung_Feiertag(AssistentSchritt));

			Array.Add(new StammdatenMFDach.Datenaktualisierung.CDatenaktualisierung_MFDachStammdaten(AssistentSchritt));

			// When IstVerbindungsTypWebServer is false, the user, site, time master-data and three
			// file-list updates are left out of the list.
			if (CZugangsdaten.IstVerbindungsTypWebServer)
			{
				Array.Add(new ZeitmgmtBase.Datenaktualisierung.CDatenaktualisierung_Nutzer(AssistentSchritt));
				Array.Add(new ZeitmgmtBase.Datenaktualisierung.CDatenaktualisierung_Baustellen(AssistentSchritt));
				Array.Add(new ZeitmgmtBase.Datenaktualisierung.CDatenaktualisierung_StammdatenZeit(AssistentSchritt));

				Array.Add(new FotoDoku.Datenaktualisierung.CDatenaktualisierung_FilenameList_PRJ(AssistentSchritt));
				Array.Add(new FotoDoku.Datenaktualisierung.CDatenaktualisierung_FilenameList_MFW(AssistentSchritt));
				Array.Add(new FotoDoku.Datenaktualisierung.CDatenaktualisierung_FilenameList_REP(AssistentSchritt));
			}

			// Planner and absence updates are appended last, after the conditional block.
			CAktualisierungDirect_BstPlaner.AddTo(AssistentSchritt, Array);
			CAktualisierungDirect_Abwesenheiten.AddTo(AssistentSchritt, Array);
		}
	}

	public class CAssistentSchritt_Datenaktualisierung_MFMobil :
		CAssistentSchritt_Datenaktualisierung_SysaLin
	{
		public CAssistentSchritt_Datenaktualisierung_MFMobil(CAssistentMainPage _Parent)
			: base(_Parent, "Aktualisierung MF Mobil")
		{
		}

		protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array)
		{
			CMFMobilAktualisierungen.AppendAlleMFMobilAktualisierungen(this, Array, Dokument.Base.T_AktualisiereIndexDB.Ja);
		}
	}
}
