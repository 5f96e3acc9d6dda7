using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PelbeRen.FotoDoku.XmlElement;
using PelbeRen.FotoDoku.XmlElement.Enums;

namespace PelbeRen.FotoDoku.DocView
{
    /// <summary>
    /// The photo documentations of the device, in one file (AppData/FotoDoku/FotoDoku.xml), newest
    /// first; the upload step sends those not yet sent.
    /// </summary>
    public class CFotoDokuDoc : CSimpleOnlyDataDocument
    {
        public XmlElementValueList_ComplexData<XmlElement_FotoDokuItem> m_FotoDoku = new XmlElementValueList_ComplexData<XmlElement_FotoDokuItem>("FDL", "FD");

        public CFotoDokuDoc() : base("xml", "FotoDoku", "FotoDoku")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_FotoDoku);
        }

        public override string GetProjektTitle()
        {
            return "Foto-Doku";
        }

        public override CView CreateView()
        {
            return new CFotoDokuMainView(this);
        }

        /// <summary>Photo documentations not yet uploaded successfully.</summary>
        public int GetCountNotSync()
        {
            int n = 0;
            foreach (var Item in m_FotoDoku.GetList())
            {
                if (Item.m_XmlStatusSync.Value != (uint)T_StatusSync.SyncOk)
                    n++;
            }
            return n;
        }
    }
}
