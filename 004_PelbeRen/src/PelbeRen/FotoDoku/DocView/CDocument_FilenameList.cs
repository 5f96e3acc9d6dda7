using System.Collections.Generic;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using WebServerBase.XMLElement;

namespace PelbeRen.FotoDoku.DocView
{
    /// <summary>
    /// A list of names of one kind of target (projects, maintenance jobs, repairs) as the server sent
    /// it (AppData/FotoDoku/Namensliste*.xml); the photo documentation's target selection offers
    /// them.
    /// </summary>
    public abstract class CDocument_FilenameListBase : CSimpleOnlyDataDocument
    {
        public XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item> m_XmlDateiliste = new XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item>("DL", "IT");

        protected CDocument_FilenameListBase(string Kurzname) : base("xml", "FotoDoku", "Namensliste" + Kurzname)
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlDateiliste);
        }

        /// <summary>The kind of target, as the target info names it ("Projekt", ...).</summary>
        public abstract string GetZielTyp();

        public override string GetProjektTitle()
        {
            return GetZielTyp() + "-Namensliste";
        }
    }

    public class CDocument_FilenameList_PRJ : CDocument_FilenameListBase
    {
        public CDocument_FilenameList_PRJ() : base("PRJ") { }
        public override string GetZielTyp() { return "Projekt"; }
    }

    public class CDocument_FilenameList_MFW : CDocument_FilenameListBase
    {
        public CDocument_FilenameList_MFW() : base("MFW") { }
        public override string GetZielTyp() { return "Wartung"; }
    }

    public class CDocument_FilenameList_REP : CDocument_FilenameListBase
    {
        public CDocument_FilenameList_REP() : base("REP") { }
        public override string GetZielTyp() { return "Reparatur"; }
    }
}
