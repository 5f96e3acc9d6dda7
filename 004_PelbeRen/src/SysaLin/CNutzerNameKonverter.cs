/*
 * Strips one trailing " (M)" marker, or failing that one " (A)" marker, from a name: "Name (M)"
 * becomes "Name", and other text returns unchanged.
 */
namespace SysaLin
{
	public static class CNutzerNameKonverter
	{
		private const string Kennzeichen_M = " (M)";
		private const string Kennzeichen_A = " (A)";
		
		public static string Ohne_M_A_Kennzeichen(string Text)
		{
			string NewText;
			if (Ohne_Ende_Text(Text, out NewText, Kennzeichen_M))
				return NewText;
			// Only one marker is removed per call, so "X (A) (M)" becomes "X (A)".
			if (Ohne_Ende_Text(Text, out NewText, Kennzeichen_A))
				return NewText;
			return Text;
		}

		private static bool Ohne_Ende_Text(string Text, out string NewText, string Kennzeichen)
		{
			NewText = Text;
			// Text shorter than the marker is returned unchanged. Null text throws here because
			// Length is read.
			if (Text.Length < Kennzeichen.Length)
				return false;
			if (!Text.Substring(Text.Length - Kennzeichen.Length).Equals(Kennzeichen))
				return false;
			NewText = Text.Remove(Text.Length - Kennzeichen.Length);
			return true;
		}
	}
}
