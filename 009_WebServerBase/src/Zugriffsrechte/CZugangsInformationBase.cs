using System.Collections.Generic;
using System.Linq;

namespace WebServerBase.Zugriffsrechte
{
    /// <summary>
    /// One section of the access rights; its rights register themselves here in the order they
    /// are created, which is also the order of the overview.
    /// </summary>
    public class CZugangsInformationBase
    {
        public CInternalExternalName m_Rubrik;
        internal CZugangsrechtBase m_Main;
        internal List<CZugangsInformationTupelBase> m_Tupel = new List<CZugangsInformationTupelBase>();

        public CZugangsInformationBase(CZugangsrechtBase _Main, CInternalExternalName _Rubrik)
        {
            m_Main = _Main;
            m_Rubrik = _Rubrik;
            _Main.m_ZugangsInformationen.Add(this);
        }

        /// <summary>One line per right, e.g. "Neuanlage: ja".</summary>
        public string GetUeberblick()
        {
            return string.Join("\n", m_Tupel.Select(t => t.m_Name.m_External + ": " + t.GetWertAlsText()));
        }
    }

    /// <summary>One right of a section; its value lives in the access rights object.</summary>
    public abstract class CZugangsInformationTupelBase
    {
        internal CZugangsInformationBase m_Info;
        public CInternalExternalName m_Name;

        protected CZugangsInformationTupelBase(CZugangsInformationBase _Info, CInternalExternalName _Name)
        {
            m_Info = _Info;
            m_Name = _Name;
            _Info.m_Tupel.Add(this);
        }

        protected string Wert
        {
            get { return m_Info.m_Main.GetWert(m_Info.m_Rubrik, m_Name); }
            set { m_Info.m_Main.SetWert(m_Info.m_Rubrik, m_Name, value); }
        }

        internal abstract string GetWertAlsText();
    }

    /// <summary>A right that is granted or not; the default applies while the server sent nothing.</summary>
    public class CZugangsInformationTupel_Bool : CZugangsInformationTupelBase
    {
        readonly bool m_Default;

        public CZugangsInformationTupel_Bool(CZugangsrechtBase _Main, CZugangsInformationBase _Info, CInternalExternalName _Name, bool _Default)
            : base(_Info, _Name)
        {
            m_Default = _Default;
        }

        public bool m_Value
        {
            get
            {
                string w = Wert?.Trim();
                if (string.IsNullOrEmpty(w))
                    return m_Default;
                return w == "1" || w.Equals("true", System.StringComparison.OrdinalIgnoreCase);
            }
            set { Wert = value ? "1" : "0"; }
        }

        internal override string GetWertAlsText()
        {
            return m_Value ? "ja" : "nein";
        }
    }

    public class CZugangsInformationTupel_String : CZugangsInformationTupelBase
    {
        public CZugangsInformationTupel_String(CZugangsrechtBase _Main, CZugangsInformationBase _Info, CInternalExternalName _Name)
            : base(_Info, _Name)
        {
        }

        public string m_Value
        {
            get { return Wert ?? ""; }
            set { Wert = value; }
        }

        internal override string GetWertAlsText()
        {
            return m_Value;
        }
    }
}
