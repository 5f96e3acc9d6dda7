using System.Collections;
using System.Collections.Generic;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.ZeitmgmtBase.Base
{
    /// <summary>
    /// An hour type as offered for input: the type number, the ZWG flag and its text. Types 0, 5 and
    /// 6 are booked on a site; 4 is UBG/AFG and 5 S-KUG, which have configured periods.
    /// </summary>
    public class CStundenartMitZWG
    {
        public int m_StundenArt;
        public bool m_IstNeuZWG;
        string m_Text;
        System.Func<CZugangsInformation_StdZettel, CZugangsInformationTupel_Bool> m_Recht;

        public CStundenartMitZWG(int _StundenArt, bool _IstNeuZWG, string _Text, System.Func<CZugangsInformation_StdZettel, CZugangsInformationTupel_Bool> _Recht)
        {
            m_StundenArt = _StundenArt;
            m_IstNeuZWG = _IstNeuZWG;
            m_Text = _Text;
            m_Recht = _Recht;
        }

        public string GetText() { return m_Text; }

        /// <summary>Plain hours may always be entered; every other type needs the extended input and its own right.</summary>
        public bool HabeEingabe()
        {
            if (m_Recht == null)
                return true;
            var Info = CZugangsrecht.Current.ZugangsInformation_StdZettel;
            return Info.m_PropErweiterteEingabe.m_Value && m_Recht(Info).m_Value;
        }
    }

    /// <summary>All hour types in display order.</summary>
    public class CStundenartMitZWGArray : IEnumerable<CStundenartMitZWG>
    {
        public static readonly CStundenartMitZWGArray Current = new CStundenartMitZWGArray();

        readonly List<CStundenartMitZWG> m_Array = new List<CStundenartMitZWG>
        {
            new CStundenartMitZWG(0, false, "Lohnstunden", null),
            new CStundenartMitZWG(0, true, "ZWG", i => i.m_PropErweiterteEingabe_EingabeStundenart_ZWG),
            new CStundenartMitZWG(1, false, "Urlaub", i => i.m_PropErweiterteEingabe_EingabeStundenart_Urlaub),
            new CStundenartMitZWG(2, false, "Krank", i => i.m_PropErweiterteEingabe_EingabeStundenart_Krank),
            new CStundenartMitZWG(3, false, "Feiertag", i => i.m_PropErweiterteEingabe_EingabeStundenart_Feiertag),
            new CStundenartMitZWG(4, false, "UBG/AFG", i => i.m_PropErweiterteEingabe_EingabeStundenart_UBGAFG),
            new CStundenartMitZWG(5, false, "S-KUG", i => i.m_PropErweiterteEingabe_EingabeStundenart_SKUG),
            new CStundenartMitZWG(6, false, "Prämie", i => i.m_PropErweiterteEingabe_EingabeStundenart_Praemie),
        };

        /// <summary>The text of a type; an unknown one gives "Stundenart N".</summary>
        public static string GetText(int StundenArt, bool IstNeuZWG)
        {
            foreach (var s in Current.m_Array)
                if (s.m_StundenArt == StundenArt && s.m_IstNeuZWG == IstNeuZWG)
                    return s.GetText();
            return "Stundenart " + StundenArt + (IstNeuZWG ? " ZWG" : "");
        }

        public IEnumerator<CStundenartMitZWG> GetEnumerator() { return m_Array.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
