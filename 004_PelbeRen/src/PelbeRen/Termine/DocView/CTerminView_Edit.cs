/*
 * Edit dialog for an existing appointment; the title says "Freihalten" or "Termin" depending on
 * the entry. It starts from the old content, and on save the new item keeps the old GUIDs, so it
 * replaces the same entry and stays in its recurring series.
 */
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.XMLElement;
using System;

namespace PelbeRen.Termine.DocView
{
    class CTerminView_Edit : CTerminView_EditBase
    {
        public CTerminView_Edit(CTerminDoc _TerminDoc, XmlElementTermin _OldContent)
            : base(_TerminDoc, String.Concat ("Ändern ", (_OldContent.IstFreihalten()?"Freihalten":"Termin")))
        {
            m_OldContent = _OldContent;
        }

        protected override XmlElementTermin CreateInitalItem()
        {
            return m_OldContent;
        }

        protected override ObbeNex.Base.CSuccessResult OnUpdateData(XmlElementTermin NewItem)
        {
            if (!HabeEingabeFuerBeliebigeMitarbeiter)
            {
                // Users without input rights for arbitrary employees cannot change the assigned
                // users, so the old user list is carried over.
                NewItem.m_XmlNutzerArray.GetList().AddRange(m_OldContent.m_XmlNutzerArray.GetList());
            }
            NewItem.m_XmlGuid.Value = m_OldContent.m_XmlGuid.Value;
            NewItem.m_XmlGuidWiederkehrenderTermin.Value = m_OldContent.m_XmlGuidWiederkehrenderTermin.Value;
            return base.OnUpdateData(NewItem);
        }
    }
}
