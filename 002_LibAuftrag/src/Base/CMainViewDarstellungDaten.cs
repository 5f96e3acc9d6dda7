/*
 * Stores two boolean display settings, calendar mode and condensed view, under the name
 * "Darstellung" in a lazily created singleton that loads its values on first access. The static
 * properties read and write through that singleton, and every set saves at once.
 */
using ObbeNex.Data;
using System;


namespace LibAuftrag.Base
{
	internal class CMainViewDarstellungDaten : CAppProperties
	{
		CAppPropertyBool		m_PropKalendarMode;
		public static bool		m_bKalendarMode
		{
			get
			{
				return Current.m_PropKalendarMode.m_Value;
			}
			set
			{
				Current.m_PropKalendarMode.m_Value = value;
				// Because each set saves right away, callers need no separate save after a toggle.
				Current.SaveNow();
			}
		}
		CAppPropertyBool		m_PropAnsichtVerdichtet;
		public static bool		m_bAnsichtVerdichtet
		{
			get
			{
				return Current.m_PropAnsichtVerdichtet.m_Value;
			}
			set
			{
				Current.m_PropAnsichtVerdichtet.m_Value = value;
				Current.SaveNow();
			}
		}

		static Lazy<CMainViewDarstellungDaten>		_Current = new Lazy<CMainViewDarstellungDaten>(CMainViewDarstellungDaten.CreateCurrent);
		public static CMainViewDarstellungDaten		Current
		{
			get
			{
				return _Current.Value;
			}
		}
		static CMainViewDarstellungDaten CreateCurrent()
		{
			var data = new CMainViewDarstellungDaten();
			data.LoadNow();
			return data;
		}

		CMainViewDarstellungDaten()
			:base("Darstellung")
		{
			m_PropKalendarMode = new CAppPropertyBool(this, "KM", true);
			m_PropAnsichtVerdichtet = new CAppPropertyBool(this, "AV", true);
		}
	}
}
