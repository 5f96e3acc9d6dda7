/*
 * Access-rights object kept as a lazily created singleton that loads itself on first use and
 * mirrors the shared CZugangsrecht.Current: load, save, clear and init each run the base version
 * first, then the same call on that shared object. IstInitialisiert adds a user check for
 * web-server connections, and GetFrameContentList builds the overview rows.
 */
using JobBasedPrgBase.Base;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;

namespace LibAuftrag.Base
{
	internal class CZugangsrechtAuftrag : CZugangsrechtJobBasedPrg
	{
		static Lazy<CZugangsrechtAuftrag>		_Current = new Lazy<CZugangsrechtAuftrag>(CZugangsrechtAuftrag.CreateCurrent);
		public static CZugangsrechtAuftrag		Current
		{
			get
			{
				return _Current.Value;
			}
		}

		public static string	m_Nutzer
		{
			get
			{
				return CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer;
			}
		}
		public static bool		m_bHabeNutzer
		{
			get
			{
				return CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_bHabeNutzer;
			}
		}

		public CZugangsInformation_MobileAuftraege ZugangsInformation_MobileAuftraege;

		protected CZugangsrechtAuftrag()
			:base("PermissonAuftrag")
		{
			// Created in the constructor, so it already exists when CreateCurrent calls LoadNow.
			ZugangsInformation_MobileAuftraege = new CZugangsInformation_MobileAuftraege(this);
		}
		static CZugangsrechtAuftrag CreateCurrent()
		{
			var result = new CZugangsrechtAuftrag();
			result.LoadNow();
			return result;
		}

		public static CSuccessResult IstInitialisiert()
		{
			var result1 = CZugangsrechtCommonBase.IstInitialisiert(Current);
			if (!CSuccessResult.Success(result1))
				return result1;
			// Example: an MF WebServer connection with no user chosen returns an error naming the
			// login; other connection types pass this check.
			if (CZugangsdaten.Current.m_VerbindungsTyp == T_VerbindungsTyp.VerbindungsTyp_MFWebServer && !CZugangsrechtAuftrag.m_bHabeNutzer)
				return CSuccessResult.Fehler(string.Format("Für Anwender {0}:\nAm MF WebServer, Abschnitt \"Zuordnung Identität in diversen Programmteilen\"\nkein Nutzer gewählt.", CZugangsdaten.Current.m_Login));
			return CSuccessResult.OK();
		}

		public override void InitFrom(CZugangsrechtBase Other)
		{
			base.InitFrom(Other);
			CZugangsrecht.Current.InitFrom(Other);
		}
		public override void SaveNow()
		{
			base.SaveNow();
			// Copies the web-server flag first, so the shared object saves the same state as this
			// one.
			CZugangsrecht.Current.m_HabeDatenVonWebServer = m_HabeDatenVonWebServer;
			CZugangsrecht.Current.SaveNow();
		}
		public override void LoadNow()
		{
			base.LoadNow();
			CZugangsrecht.Current.LoadNow();
		}
		public override void Clear()
		{
			base.Clear();
			CZugangsrecht.Current.Clear();
		}

		public override void GetFrameContentList(PageBaseWithProgress Parent, List<CFrameContent> content)
		{
			content.Add(new CFrameContent_SimpleText(Parent, "Personalname \"ich\"", m_Nutzer));

			// One row per section of Current, titled with the rubric's display text and filled
			// with that section's overview.
			foreach (var info in Current.m_ZugangsInformationen)
				content.Add(new CFrameContent_SimpleText(Parent, info.m_Rubrik.m_External, info.GetUeberblick()));
		}
	}
}
