/*
 * Creation dialog titled "Freihalten" that keeps the base defaults and then sets the category to
 * TERMINTYP_FREIHALTEN, after the base so that its defaults cannot overwrite it.
 */
using PelbeRen.Termine.XMLElement;

namespace PelbeRen.Termine.DocView
{
    class CTerminView_CreateNewFreihalten : CTerminView_CreateNewBase
    {
        public CTerminView_CreateNewFreihalten(CTerminDoc TerminDoc)
            : base(TerminDoc, "Freihalten")
        {
        }

        protected override void InitDefault(XmlElementTermin Item)
        {
            base.InitDefault(Item);
            Item.m_XmlKategorie.Value = XmlElementTermin.TERMINTYP_FREIHALTEN;
        }
    }
}
