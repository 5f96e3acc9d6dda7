/*
 * Status page for the first-time synchronisation setup. It checks in order that access data
 * (CZugangsdaten) and then the access right are initialised, and for the first failing check shows
 * the error with buttons that lead to the parent's credential or update actions. The initialised
 * state is captured at construction, so when the user returns from those actions and setup has
 * since completed, the page closes itself in OnAppearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.Controls;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using WebServerBase.Base;
using ObbeNex.Base;
using JobBasedPrgBase.Base;

namespace JobBasedPrgBase.Pages
{
	public class PageErstinitialisierungSynchronisation:PageWithStartButtons
	{
		private bool					m_bInitialerZustand_SynchronisierungWurdeEinmalAusgefuehrt;
		private ISynchronisationHelper	m_Parent;
		private string					m_NameMobilkonverter;
		/// <summary>
		/// True only when both the access data and the given access right report success.
		/// </summary>
		public static bool SynchronisierungWurdeEinmalAusgefuehrt(CZugangsrechtJobBasedPrg Zugangsrecht)
		{
			if(!CSuccessResult.Success(CZugangsdaten.IstInitialisiert()))
			{
				return false;
			}
			if(!CSuccessResult.Success(CZugangsrechtCommonBase.IstInitialisiert(Zugangsrecht)))
			{
				return false;
			}
			return true;
		}
		public PageErstinitialisierungSynchronisation(ISynchronisationHelper _Parent, string _NameMobilkonverter)
		{
			m_NameMobilkonverter=_NameMobilkonverter;
			m_bHasShortcutPageSchliessen=true;
			m_Parent								=_Parent;
			// Snapshot used by OnAppearing to detect a change from not initialised to initialised.
			m_bInitialerZustand_SynchronisierungWurdeEinmalAusgefuehrt=SynchronisierungWurdeEinmalAusgefuehrt(m_Parent.GetZugangsrecht());
		}
		/// <summary>
		/// Only the first failing check is shown, because each failure branch returns; the success
		/// text appears only when both checks pass.
		/// </summary>
		protected override void AddStartViews()
		{
			CSuccessResult re=CZugangsdaten.IstInitialisiert();
			if(!CSuccessResult.Success(re))
			{
				AddStartTextBold("Achtung");
				AddStartTextNormal(CSuccessResult.GetFehlermeldung(re));
				AddStartAbstand();
				AddStartTextNormal("Deshalb können aktuell keine Aufträge vom PC entgegengenommen werden.\n"+
								   "Desweiteren können keine bearbeiteten Aufträge zurück zum PC übertragen werden.");
				AddStartAbstand();
				m_StartbuttonsHelper.AddFlatStartButton_JetztKonfigurieren(m_Parent.OnZugangsdaten);
				return;
			}
			re=CZugangsrechtCommonBase.IstInitialisiert(m_Parent.GetZugangsrecht());
			if(!CSuccessResult.Success(re))
			{
				AddStartTextBold("Achtung");
				AddStartTextNormal(CSuccessResult.GetFehlermeldung(re));
				AddStartAbstand();
				m_StartbuttonsHelper.AddFlatStartButton_JetztAktualisieren(m_Parent.OnAktualisieren);
				AddStartAbstand();
				AddStartTextNormal("Aktueller Datenserver: "+CVerbindungsTypItem.GetAsText(CZugangsdaten.Current.m_VerbindungsTyp));
				m_StartbuttonsHelper.AddFlatStartButton_JetztAendern(m_Parent.OnZugangsdaten);
				return;
			}
			AddStartTextBold("Synchronisierung");
			AddStartTextNormal("wurde korrekt eingerichtet.");
		}
		protected override void OnAppearing()
		{
			// Closes automatically only after setup completed while this page was open. A page
			// opened when already initialised stays visible and shows the success text.
			if(SynchronisierungWurdeEinmalAusgefuehrt(m_Parent.GetZugangsrecht()) && !m_bInitialerZustand_SynchronisierungWurdeEinmalAusgefuehrt)
			{
				CloseNow();
				return;
			}
			base.OnAppearing();
		}
	}
}
