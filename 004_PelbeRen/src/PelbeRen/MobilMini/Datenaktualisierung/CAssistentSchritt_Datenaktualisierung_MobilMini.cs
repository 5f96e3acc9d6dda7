using System.Collections.Generic;
using ObbeNex.AssistentBase;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugriffsrechte;
using FenveLio.Datenaktualisierung;
using PelbeRen.Assistenten;

namespace PelbeRen.MobilMini.Datenaktualisierung
{
	/// <summary>
	/// The app's update over the MobilKonverter on the PC: the same steps as over the web server,
	/// led by the access-right request (the converter hands over the rights set there for the
	/// device), every step run regardless of the network settings, and a final step that tells the
	/// converter the data was taken over.
	/// </summary>
	public class CAssistentSchritt_Datenaktualisierung_MobilMini : CAssistentSchritt_Datenaktualisierung_SysaLin
	{
		private CDatenaktualisierung_MobilKonverterZugangDone m_ZugangDone;

		public CAssistentSchritt_Datenaktualisierung_MobilMini(CAssistentMainPage _Parent)
			: base(_Parent, "Aktualisierung MF MobilKonverter")
		{
		}

		public override bool MitZugangsrecht()
		{
			return true;
		}

		protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array)
		{
			CMFMobilAktualisierungen.AppendAlleMFMobilAktualisierungen(this, Array, Dokument.Base.T_AktualisiereIndexDB.Ja);
		}

		protected override void BuildAktualisierungen(List<CDatenaktualisierungBase> Array)
		{
			base.BuildAktualisierungen(Array);
			foreach (CDatenaktualisierungBase CurData in Array)
				CurData.m_bIgnoreMeteredOderAusgeschaltet = true;
			m_ZugangDone = new CDatenaktualisierung_MobilKonverterZugangDone(this, CZugangsrecht.Current);
			Array.Add(m_ZugangDone);
		}

		/// <summary>
		/// The closing step waits until every other step has ended.
		/// </summary>
		public override bool CanStartTaskNow(CDatenaktualisierungBase Aktualisierung)
		{
			if (Aktualisierung == m_ZugangDone)
			{
				foreach (CDatenaktualisierungBase CurData in m_Aktualisierungen)
				{
					if (CurData != m_ZugangDone && CurData.IstRunningOderWartestellung())
						return false;
				}
			}
			return base.CanStartTaskNow(Aktualisierung);
		}
	}
}
