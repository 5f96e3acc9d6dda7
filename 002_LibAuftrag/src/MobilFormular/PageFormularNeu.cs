/*
 * Fills in a form that is not yet part of the Bautagebuch. After the base update succeeds,
 * OnUpdateData creates a CPDFAuftragsDokuFormular from the document's file name and item array,
 * appends it to the Bautagebuch's form list, marks the Bautagebuch modified and asks the list page
 * to reload.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ObbeNex.Base;
using LibAuftrag.XMLElement;

namespace LibAuftrag.MobilFormular
{
    //===================================================
    internal class PageFormularNeu : PageFormularAusfuellen
    //===================================================
    {
        private PageFormulareEditieren m_Parent;

        // =============================================================
        public PageFormularNeu(DocView.CBautagebuchDoc _BautagebuchDoc, CPDFMobilFormularDoc _Doc, PageFormulareEditieren _Parent)
            : base(_BautagebuchDoc, _Doc, _Parent)
        // =============================================================
        {
            m_Parent = _Parent;
        }

        // ---------------------------------------------------
        private static CPDFMobilFormularDoc CreatePDFMobilFormularDoc(string FName)
        // ---------------------------------------------------
        {
            var XmlFormular = new XmlElementFormular();
            XmlFormular.m_XmlFName.Value = FName;

            return new CPDFMobilFormularDoc(XmlFormular);
        }

        // ---------------------------------------------------
        protected override async Task<CSuccessResult> OnUpdateData()
        // ---------------------------------------------------
        {
            var res = await base.OnUpdateData();


            // On a failed base update nothing is added, so the form list and the modified flag
            // stay as they were.
            if (CSuccessResult.Success(res))
            {
                var newForm = new CPDFAuftragsDokuFormular();
                newForm.m_XmlFName.Value = m_Doc.m_Formular.m_XmlFName.Value;
                newForm.m_FormularItemArray = m_Doc.m_FormularItemArray;

                m_Parent.m_Parent.m_Bautagebuch.m_Formulare.GetList().Add(newForm);
                m_Parent.m_Parent.m_Bautagebuch.SetModified(true);

                // Reloads the parent list page so that the appended form shows up as a new entry.
                m_Parent.OnListViewContentChanged();
            }

            return res;
        }
    }
}
