using System;
using ObbeNex.Base;
using ObbeNex.Pages;
using SysaLin;

namespace PelbeRen.Droid
{
    /// <summary>
    /// The order app's hand-over: its command ("Terminnotiz", "iMail", "iMailDocChat") opens what the direct path
    /// opens for it, with the order's text (already stamped by the sender) and documents.
    /// </summary>
    public class CStartData_ErinnerungErstellen : CStartApplicationWithData
    {
        readonly string m_Befehl, m_Text, m_Dokumente;

        public CStartData_ErinnerungErstellen(string _Befehl, string _Text, string _Dokumente)
        {
            m_Befehl = _Befehl;
            m_Text = _Text ?? "";
            m_Dokumente = _Dokumente ?? "";
        }

        public override void BehandleStart(PageBaseWithProgress MainPage)
        {
            var Daten = new CErinnerungErstellenDaten_Direkt(MainPage) { m_Text = m_Text, m_bShowZeitstempel = false };
            Daten.m_Dokumente.AddRange(m_Dokumente.Split(';', StringSplitOptions.RemoveEmptyEntries));
            if (m_Befehl == "Terminnotiz")
                Daten.OnNeuerTermin();
            else if (m_Befehl == "iMail")
                Daten.OnInterneMail();
            else if (m_Befehl == "iMailDocChat" && Daten.m_Dokumente.Count > 0)
                Daten.OnInterneMailDocChat();
        }
    }
}
