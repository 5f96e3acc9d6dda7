/*
 * Provides the employee selection tab and a stored default selection. CStandardMitAngAuswahl is a
 * lazily created settings object under "DefMitAngSel", and m_DefaultAuswahl exposes its string
 * list. The tab leaves two decisions to the owning edit view: which names are listed, and whether
 * a save-as-default button appears. InitFrom maps the stored employee and staff ID lists to user
 * names for the initial selection.
 */
using SysaLin;
using PelbeRen.Pages;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.Pages;
using PlattformSpecific.NotificationImpl;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	internal class CStandardMitAngAuswahl : CAppProperties
	{
		internal CAppPropertyStringList m_PropListe;

		/// <summary>
		/// Lazy builds the instance on first access to Current and calls LoadNow only then.
		/// </summary>
		private static Lazy<CStandardMitAngAuswahl> _Current = new Lazy<CStandardMitAngAuswahl>(CreateCurrent);

		public static CStandardMitAngAuswahl Current => _Current.Value;

		private static CStandardMitAngAuswahl CreateCurrent()
		{
			var res = new CStandardMitAngAuswahl();
			res.LoadNow();
			return res;
		}

		private CStandardMitAngAuswahl() : base("DefMitAngSel")
		{
			m_PropListe = new CAppPropertyStringList(this, "L", null);
		}
	}

	public class CTabHeaderCtrlItem_Mitarbeiter : CTabHeaderCtrlItem_MitAngBase
	{
		private CStdZettelView_EditBase m_StdZettelView_EditBase;

		public static IList<string> m_DefaultAuswahl => CStandardMitAngAuswahl.Current.m_PropListe.m_Value;
		
		public CTabHeaderCtrlItem_Mitarbeiter(CStdZettelView_EditBase _Parent) : base(_Parent, "Mitarbeiter")
		{
			m_StdZettelView_EditBase = _Parent;
		}

		public override string GetEmptyDataFehlertext()
		{
			return "Bitte Mitarbeiter wählen.";
		}

		protected override bool ShowMitAngInAuswahl(string Name)
		{
			return m_StdZettelView_EditBase.ShowMitAngInAuswahl(Name);
		}		

		protected override void InitContent(StackLayout Parent)
		{
			base.InitContent(Parent);

			if (m_StdZettelView_EditBase.HabeMitAngAuswahlAlsStandardFestlegen())
				Parent.Children.Add(new CStartButton("Als Standard festlegen", OnAlsStandard).GetMainView());
		}

		/// <summary>
		/// Clears the stored list and refills it from the current selection before saving, so an
		/// empty selection resets the default; the toast reports which case happened.
		/// </summary>
		private void OnAlsStandard()
		{
			m_DefaultAuswahl.Clear();
			InitFromSel(m_DefaultAuswahl);
			CStandardMitAngAuswahl.Current.SaveNow();
			CNotificator.DoShowToast((m_DefaultAuswahl.Count > 0) ? "gespeichert" : "zurückgesetzt");
		}

		public void InitFrom(XmlElementStdZettelItem InitalItem)
		{
			SetInitialeSelection(CSeriennummernHelper.Current.GetNutzerNamen(InitalItem.m_XmlMitarbeiterIDArray.GetList(), InitalItem.m_XmlAngestelltenIDArray.GetList()));
		}
	}
}
