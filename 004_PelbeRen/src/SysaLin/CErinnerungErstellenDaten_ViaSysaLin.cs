/*
 * Reminder data that forwards appointment, internal-mail and doc-chat requests to the platform's
 * MF Mobil action. Each request passes a command name, the reminder text and the attached
 * documents. Access to all three depends only on whether the platform supports MF Mobil actions.
 */
using PlattformSpecific;
using System.Linq;
using System.Text;

namespace SysaLin
{
	public class CErinnerungErstellenDaten_ViaSysaLin : CErinnerungErstellenDaten
	{
		private ObbeNex.Pages.PageBaseWithProgress m_Parent;
		public CErinnerungErstellenDaten_ViaSysaLin(ObbeNex.Pages.PageBaseWithProgress _Parent)
		{
			m_Parent = _Parent;
		}

		protected override bool HabeZugriffTermin()
		{
			return CPlattformSpecific.DoSupportActionMFMobil();
		}

		protected override bool HabeZugriffInterneMail()
		{
			return CPlattformSpecific.DoSupportActionMFMobil();
		}

		protected override bool HabeZugriffInterneMailDocChat()
		{
			return CPlattformSpecific.DoSupportActionMFMobil();
		}

		public override void OnNeuerTermin()
		{
			DoAction("Terminnotiz");
		}

		public override void OnInterneMail()
		{
			DoAction("iMail");
		}

		public override void OnInterneMailDocChat()
		{
			DoAction("iMailDocChat");
		}

		private void DoAction(string Befehl)
		{
			string Fehler;
			StringBuilder b = new StringBuilder();
			// Documents are joined with ";" and no trailing separator, for example "a;b". An empty
			// list gives an empty string.
			foreach (var item in m_Dokumente)
			{
				if (b.Length > 0) b.Append(";");
				b.Append(item);
			}
			if (!CPlattformSpecific.DoActionMFMobil(Befehl, GetText(), b.ToString(), out Fehler))
			{
				// On failure, the error text from the platform call is shown in an alert on the
				// parent page.
				m_Parent.DisplayAlert("Fehler", Fehler, "Ok");
			}
		}
	}
}
