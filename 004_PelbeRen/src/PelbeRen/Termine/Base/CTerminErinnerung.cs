using System;
using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.XMLHelper;
using PelbeRen.Termine.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Termine.Base
{
    /// <summary>
    /// The data of a reminder notification's "switch off" action; CTerminView.ErinnerungAusschalten
    /// finds the appointments it names (date dd.MM.yyyy, time HH:mm, GUID, text, participants).
    /// </summary>
    public class CErinnerungAusschaltenData
    {
        public string m_Datum;
        public string m_Zeit;
        public string m_GUID;
        public string m_Anlass;
        public string m_Beteiligte;
    }

    /// <summary>
    /// What a reminder of an appointment shows: GUID, date, time, text and participants.
    /// </summary>
    public class CErinnerungsItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlGuid = new XmlElementDataValueString("G");
        public XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum("D");
        public XmlElementDataValueZeit m_XmlZeit = new XmlElementDataValueZeit("Z");
        public XmlElementDataValueString m_XmlAnlass = new XmlElementDataValueString("A");
        public XmlElementDataValueString m_XmlBeteiligte = new XmlElementDataValueString("B");

        public CErinnerungsItem(XmlElementTermin Termin) : base("ERI")
        {
            m_XmlGuid.Value = Termin.m_XmlGuid.Value;
            m_XmlDatum.Value = Termin.GetDatum();
            m_XmlZeit.Value = Termin.GetStartzeit();
            m_XmlAnlass.Value = Termin.m_XmlAnlass.Value;
            m_XmlBeteiligte.Value = Termin.GetNutzerText();
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlGuid);
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlZeit);
            AddXmlElement(m_XmlAnlass);
            AddXmlElement(m_XmlBeteiligte);
        }
    }

    /// <summary>
    /// The planner's "ich"/"alle" filter, kept in the app properties "StammdatenIchFilter".
    /// </summary>
    public class StammdatenIchFilter : CAppProperties
    {
        static StammdatenIchFilter m_Current;
        readonly CAppPropertyBool m_NurMeineTermine;

        StammdatenIchFilter() : base("StammdatenIchFilter")
        {
            m_NurMeineTermine = new CAppPropertyBool(this, "NurMeineTermine", false);
            LoadNow();
        }

        public static StammdatenIchFilter Current
        {
            get { return m_Current = m_Current ?? new StammdatenIchFilter(); }
        }

        public static bool m_bNurMeineTermine
        {
            get { return Current.m_NurMeineTermine.m_Value; }
            set
            {
                Current.m_NurMeineTermine.m_Value = value;
                Current.SaveNow();
            }
        }

        /// <summary>The filter is offered only to users who see other users' appointments.</summary>
        public static bool HabeIchFilter_Termin()
        {
            return CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeTermineAndererNutzer;
        }
    }
}
