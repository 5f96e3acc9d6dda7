using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.Base;

namespace PelbeRen.BstPlaner.XMLElement
{
    /// <summary>
    /// A resource planned for a job: type 1 an employee, 2 an external employee, anything else a
    /// machine or other resource; one of the staff may be the foreman.
    /// </summary>
    public class XmlElementBstPlanerResource : XmlElementComplexData
    {
        public XmlElementDataValueInteger m_XmlTyp = new XmlElementDataValueInteger("T", 0);
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementDataValueBoolean m_XmlIstVorarbeiter = new XmlElementDataValueBoolean("V");

        public XmlElementBstPlanerResource() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlTyp);
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlIstVorarbeiter);
        }

        internal bool IstPersonal()
        {
            return m_XmlTyp.Value == 1 || m_XmlTyp.Value == 2;
        }

        /// <summary>
        /// The user name as the logins spell it: employees with " (M)", external employees with
        /// " (A)"; other resources by their plain name.
        /// </summary>
        public string GetMitarbeiterAngestelltenName()
        {
            if (m_XmlTyp.Value == 1)
                return m_XmlName.Value + " (M)";
            if (m_XmlTyp.Value == 2)
                return m_XmlName.Value + " (A)";
            return m_XmlName.Value;
        }
    }

    public class XmlElementBstPlanerResourceList : XmlElementValueList_ComplexData<XmlElementBstPlanerResource>
    {
        public XmlElementBstPlanerResourceList() : base("RL", "IT") { }
    }

    /// <summary>
    /// The mobile order a job belongs to: its file name with extension.
    /// </summary>
    public class XmlElementBstPlanerMobilerAuftrag : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlSrcName = new XmlElementDataValueString("SN");

        public XmlElementBstPlanerMobilerAuftrag() : base("MA") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlSrcName);
        }
    }

    /// <summary>
    /// One planned job on one day: a repair (m_XmlReparatur holds its number), a mobile order
    /// (m_MobilerAuftrag holds its file) or else a building site (m_XmlBaustelleID), with time
    /// range, planner note and the planned resources.
    /// </summary>
    public class XmlElementBstPlaner : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlGuid = new XmlElementDataValueString("G");
        public XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum("D");
        public XmlElementDataValueZeit m_XmlZeitVon = new XmlElementDataValueZeit("ZV");
        public XmlElementDataValueZeit m_XmlZeitBis = new XmlElementDataValueZeit("ZB");
        public XmlElementDataValueString m_XmlPlanerNotiz = new XmlElementDataValueString("PN");
        public XmlElementDataValueString m_XmlReparatur = new XmlElementDataValueString("R");
        public XmlElementDataValueInteger m_XmlBaustelleID = new XmlElementDataValueInteger("BID", 0);
        public XmlElementBstPlanerMobilerAuftrag m_MobilerAuftrag = new XmlElementBstPlanerMobilerAuftrag();
        public XmlElementBstPlanerResourceList m_XmlPlanerResourceListe = new XmlElementBstPlanerResourceList();

        /// <summary>
        /// Set on the placeholder the planner list shows for a day without jobs; never stored.
        /// </summary>
        public bool bTempMarkierungIstKeinePlanungItem;

        public XmlElementBstPlaner() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlGuid);
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlZeitVon);
            AddXmlElement(m_XmlZeitBis);
            AddXmlElement(m_XmlPlanerNotiz);
            AddXmlElement(m_XmlReparatur);
            AddXmlElement(m_XmlBaustelleID);
            AddXmlElement(m_MobilerAuftrag);
            AddXmlElement(m_XmlPlanerResourceListe);
        }

        public bool m_IstMobilerAuftrag => !string.IsNullOrEmpty(m_MobilerAuftrag.m_XmlSrcName.Value);

        public bool IstBaustelle()
        {
            return string.IsNullOrEmpty(m_XmlReparatur.Value) && !m_IstMobilerAuftrag;
        }

        /// <summary>
        /// Orders by date, then start time, then end time.
        /// </summary>
        public int Compare(XmlElementBstPlaner Other)
        {
            int c = m_XmlDatum.Value.Compare(Other.m_XmlDatum.Value);
            if (c == 0)
                c = m_XmlZeitVon.Value.Compare(Other.m_XmlZeitVon.Value);
            if (c == 0)
                c = m_XmlZeitBis.Value.Compare(Other.m_XmlZeitBis.Value);
            return c;
        }

        /// <summary>
        /// "yyyyMMdd" of the date followed by the GUID: what a widget hands over to open the job.
        /// </summary>
        public string GetItemRefData()
        {
            T_Datum d = m_XmlDatum.Value;
            return string.Format("{0:0000}{1:00}{2:00}{3}", d.Jahr, d.Monat, d.Tag, m_XmlGuid.Value);
        }

        /// <summary>
        /// "HH:mm-HH:mm"; empty when no time is planned.
        /// </summary>
        public string GetZeitbereichAlsText()
        {
            if (m_XmlZeitVon.Value.GetSekundenSeitMitternacht() == 0 && m_XmlZeitBis.Value.GetSekundenSeitMitternacht() == 0)
                return "";
            return m_XmlZeitVon.Value + "-" + m_XmlZeitBis.Value;
        }

        /// <summary>
        /// The repair ("Rep. " and its number), the mobile order's file name without extension, or
        /// the site's name from the master data ("Baustelle" and its ID when it is not known).
        /// </summary>
        public string GetNameRepOderBst()
        {
            if (!string.IsNullOrEmpty(m_XmlReparatur.Value))
                return "Rep. " + m_XmlReparatur.Value;
            if (m_IstMobilerAuftrag)
                return CFileHelper.GetFilenameWithoutExtension(m_MobilerAuftrag.m_XmlSrcName.Value);
            var Bst = CSeriennummernHelper.Current.GetBaustellenItemZuID(m_XmlBaustelleID.Value);
            if (Bst != null && !string.IsNullOrEmpty(Bst.m_XmlName.Value))
                return Bst.m_XmlName.Value;
            return "Baustelle " + m_XmlBaustelleID.Value;
        }

        string GetNamen(bool bPersonal)
        {
            var Namen = new List<string>();
            foreach (var R in m_XmlPlanerResourceListe.GetList())
            {
                if (R.IstPersonal() == bPersonal)
                    Namen.Add(R.m_XmlName.Value);
            }
            return string.Join(", ", Namen);
        }

        /// <summary>
        /// The planned staff, comma separated.
        /// </summary>
        public string GetPersonalAlsText()
        {
            return GetNamen(true);
        }

        /// <summary>
        /// The planned machines and other resources, comma separated.
        /// </summary>
        public string GetResourcenAlsText()
        {
            return GetNamen(false);
        }

        /// <summary>
        /// The foreman's user name (with " (M)"/" (A)"), or "" when none is planned.
        /// </summary>
        public string GetNameVorarbeiter()
        {
            foreach (var R in m_XmlPlanerResourceListe.GetList())
            {
                if (R.IstPersonal() && R.m_XmlIstVorarbeiter.Value)
                    return R.GetMitarbeiterAngestelltenName();
            }
            return "";
        }
    }

    /// <summary>
    /// The jobs of a planner month file (or of one download answer).
    /// </summary>
    public class XmlElementBstPlanerDoc : XmlElementValueList_ComplexData<XmlElementBstPlaner>
    {
        public XmlElementBstPlanerDoc() : base("BPL", "IT") { }
    }
}
