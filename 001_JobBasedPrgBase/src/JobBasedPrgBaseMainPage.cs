/*
 * Abstract main page for a job-based program that lists documents of T_DocClass and drives setup
 * and data updates. Which shortcuts and menu entries appear depends on whether synchronisation has
 * been initialised (PageErstinitialisierungSynchronisation.SynchronisierungWurdeEinmalAusgefuehrt)
 * and on the connection type in CZugangsdaten. An update opens the assistant page directly for a
 * web server connection; otherwise it wraps the page in CConnectMobilKonverter. Subclasses supply
 * the concrete assistant steps, pages and access right through the abstract factory methods.
 */
using System;
using System.Collections.Generic;
using FenveLio.MobilMini.Datenaktualisierung;
using WebServerBase.Assistenten;
using ObbeNex.DocView;
using Xamarin.Forms;
using ObbeNex;
using ObbeNex.Controls;
using ObbeNex.Pages;
using WebServerBase.Base;
using WebServerBase.Zugangsdaten;
using WebServerBase.Datenaktualisierung;
using JobBasedPrgBase.Datenaktualisierung;
using JobBasedPrgBase.Base;
using ObbeNex.Base;
using JobBasedPrgBase.Pages;
using JobBasedPrgBase.Assistent;
using WebServerBase.Zugriffsrechte;

namespace JobBasedPrgBase
{
	/// <summary>
	/// The new() constraint lets OnProjektNeu create an empty document to start the new-document
	/// assistant.
	/// </summary>
	public abstract class JobBasedPrgBaseMainPage<T_DocClass>:PageJobDateiListe<T_DocClass>,ISynchronisationHelper where T_DocClass:CJobBasedDocBase,new()
	{
		public abstract void AppendAlleJobBasedAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt,List<CDatenaktualisierungBase> Array,bool bFuerWebServer);
		protected abstract CAssistentSchritt_Datenaktualisierung_JobBasedPrg	Create_AssistentSchritt_Datenaktualisierung_WebServer(CAssistentMainPage_Aktualisierung Parent);
		protected abstract CAssistentSchritt_Datenaktualisierung_JobBasedPrg	Create_AssistentSchritt_Datenaktualisierung_MobilKonverter(CAssistentMainPage_Aktualisierung Parent);
		protected abstract CAssistentMainPage_Aktualisierung_JobBasedPrg	Create_AssistentMainPage_Aktualisierung_JobBasedPrg(bool bResetAll);
		protected abstract PageProgrammInformationTab_ShowJobBasedPrgDatenstand CreatePageProgrammInformationTab_ShowJobBasedPrgDatenstand(PageProgrammInformation Parent);
		protected abstract PageDatenaktualisierungJobBasedPrgConfig				CreatePageDatenaktualisierungJobBasedPrgConfig();
		protected abstract CAssistentMainPage_Zugangsdaten						CreatePageZugangsdaten();
		public abstract CZugangsrechtJobBasedPrg GetZugangsrecht();
		public JobBasedPrgBaseMainPage()
		{
			m_bHasShortcutPageSchliessen=false;
			m_ToolbarOben.m_bHasMenuOption=true;
			// The tab callback is stored once, statically. Because AddPageProgrammInformationTabs
			// is an instance method, the delegate stays bound to the first page constructed and to
			// that page's factories.
			if(!PageProgrammInformation.HasRegisteredAddTabsFct())
			{
				PageProgrammInformation.RegisterAddTabsFct(AddPageProgrammInformationTabs);
			}
		}
		protected override void OnAppearing()
		{
			// Background jobs are refreshed every time the page becomes visible, before the base
			// handling.
			FenveLio.SpecialFeatures.CSpecialFeaturesBase.UpdateBackgroundJobs();
			base.OnAppearing();
		}
		void OnProjektNeu()
		{
			T_DocClass Doc=new T_DocClass();
			Doc.StarteNewDocumentAssistent(this);
		}
		protected virtual void AddShortcut_ProjektNeu()
		{
			AddShortcutImageButton("plus.png",OnProjektNeu);
		}
		protected virtual void AddShortcut_ErstinitialisierungSynchronisierung()
		{
			// Until synchronisation is initialised, a warning shortcut leads to the first-setup
			// page; afterwards the version-conflict helper adds its own shortcut.
			if(!PageErstinitialisierungSynchronisation.SynchronisierungWurdeEinmalAusgefuehrt(GetZugangsrecht()))
			{
				AddShortcutImageButton("warnung_weiss.png",OnErstinitialisierungSynchronisierung);
			}
			else
			{
				CMainPageVersionskonfliktHelper.AddShortcutImageButton(this,CreatePageZugangsdaten());
			}
		}
		protected override void AddShortcutMenueEintraege()
		{
			AddShortcut_ErstinitialisierungSynchronisierung();
			// The refresh shortcut appears only for a MobilKonverter connection that has completed
			// initialisation; web server users update through the menu.
			if(CZugangsdaten.IstVerbindungsTypMobilKonverter && PageErstinitialisierungSynchronisation.SynchronisierungWurdeEinmalAusgefuehrt(GetZugangsrecht()))
			{
				AddShortcutImageButton("aktualisieren_whiteontransparent.png",OnAktualisieren);
			}
			AddShortcut_ProjektNeu();
		}
		protected virtual bool HabeZugangsdatenMenuepunkt()
		{
			return true;
		}
		protected override void AddMenueEintraege()
		{
			// Before initialisation, the only connection entry is "Zugangsdaten", and it opens the
			// first-setup page instead of the credentials page.
			if(PageErstinitialisierungSynchronisation.SynchronisierungWurdeEinmalAusgefuehrt(GetZugangsrecht()))
			{
				if(CZugangsdaten.IstVerbindungsTypMobilKonverter||CZugangsdaten.IstVerbindungsTypWebServer)
				{
					AddMenuButton("Jetzt Aktualisieren",OnAktualisieren,true);
					AddMenuButton("Einstellungen",OnConfigAktualisierung,false);
				}
				if(HabeZugangsdatenMenuepunkt())
				{
					AddMenuButton("Zugangsdaten",OnZugangsdaten,false);
				}
			}
			else
			{
				AddMenuButton("Zugangsdaten",OnErstinitialisierungSynchronisierung,false);
			}
			// Base entries sit between the connection entries and the fixed
			// "Konfiguration"/"Programminformation" entries.
			base.AddMenueEintraege();
			AddMenuButton("Konfiguration",()=>{OnKonfiguration();},false);
			AddMenuButton("Programminformation",()=>StartNewPage(new PageProgrammInformation()),false);
		}
		private void OnErstinitialisierungSynchronisierung()
		{
			StartNewPage(new PageErstinitialisierungSynchronisation(this,CreatePageZugangsdaten().GetNameMobilkonverter()),true);
		}
		public void OnZugangsdaten()
		{
			StartNewPage(CreatePageZugangsdaten(),true);
		}
		protected virtual PageKonfigurationBase CreatePageKonfiguration()
		{
			return new PageKonfigurationJobBasedPrg();
		}
		private void OnKonfiguration()
		{
			StartNewPage(CreatePageKonfiguration(),true);
		}
		private void OnConfigAktualisierung()
		{
			StartNewPage(CreatePageDatenaktualisierungJobBasedPrgConfig(),true);
		}
		/// <summary>
		/// Any connection type other than web server falls through to the MobilKonverter step.
		/// </summary>
		public CAssistentSchritt_Datenaktualisierung CreateDatenaktualisierung(CAssistentMainPage_Aktualisierung Parent)
		{
			if(CZugangsdaten.IstVerbindungsTypWebServer)
			{
				return Create_AssistentSchritt_Datenaktualisierung_WebServer(Parent);
			}
			else
			{
				return Create_AssistentSchritt_Datenaktualisierung_MobilKonverter(Parent);
			}
		}
		public void OnAktualisieren()
		{
			OnAktualisieren_H(false);
		}
		/// <summary>
		/// Only OnAktualisieren calls this, always with bResetAll false.
		/// </summary>
		private void OnAktualisieren_H(bool bResetAll)
		{
			
			var AssistentPage=Create_AssistentMainPage_Aktualisierung_JobBasedPrg(bResetAll);
			
			if(CZugangsdaten.IstVerbindungsTypWebServer)
			{
				StartNewPage(AssistentPage);
			}
			else
			{
				StartNewPage(new CConnectMobilKonverter(AssistentPage),true);
			}
		}
		#region AddPageProgrammInformationTabs
		/// <summary>
		/// Tab order: the main information tab, then the data-state tab, then the rights tab for
		/// the current access right.
		/// </summary>
		private void AddPageProgrammInformationTabs(ObbeNex.Pages.PageProgrammInformation Parent,List<ObbeNex.Controls.CTabHeaderCtrlItem> Tabs)
		{
			Parent.AddTabMain(Tabs);
			Tabs.Add(CreatePageProgrammInformationTab_ShowJobBasedPrgDatenstand(Parent));
			Tabs.Add(new PageProgrammInformationTab_ShowJobBasedPrgRechte(Parent,GetZugangsrecht()));
		}
		#endregion
		public override string ZeigeNotificationAusgeschaltetIcon()
		{
			return "Keine Benachrichtigungen für Hintergrundaktualisierung, ... möglich.";
		}
	}
}
