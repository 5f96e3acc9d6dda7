/*
 * Lets the user view or change a form already stored in the Bautagebuch. The constructor builds a
 * separate mobile form document from the stored form and passes it to the base page. When the base
 * update succeeds, OnUpdateData finds the stored form in the Bautagebuch's list, puts the page
 * document's item array into it and flags the Bautagebuch as modified. A false edit flag makes the
 * page read-only: item frames are drawn black and every item change is refused.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.Pages;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using LibAuftrag.XMLElement;

namespace LibAuftrag.MobilFormular
{
    //===================================================
    internal class PageFormularEditieren : PageFormularAusfuellen
    //===================================================
    {
        private CPDFAuftragsDokuFormular m_OriginalFormular;
        private PageFormulareEditieren m_Parent;
        private bool m_bKannEditieren;

        // =============================================================
        public PageFormularEditieren(DocView.CBautagebuchDoc _BautagebuchDoc, CPDFAuftragsDokuFormular _Formular, PageFormulareEditieren _Parent, bool _bKannEditieren = true)
            : base(_BautagebuchDoc, CreatePDFMobilFormularDoc(_Formular), _Parent)
        // =============================================================
        {
            m_OriginalFormular = _Formular;
            m_Parent = _Parent;
            m_bKannEditieren = _bKannEditieren;
        }

        /// <summary>
        /// Static because it runs inside the base constructor call, before any field is set. It
        /// makes a new XmlElementFormular with the stored form's file name and fills the new
        /// document's item array from the stored form's items.
        /// </summary>
        private static CPDFMobilFormularDoc CreatePDFMobilFormularDoc(CPDFAuftragsDokuFormular PDFFormular)
        {
            var XmlFormular = new XmlElementFormular();
            XmlFormular.m_XmlFName.Value = PDFFormular.m_XmlFName.Value;

            var Doc = new CPDFMobilFormularDoc(XmlFormular);
            Doc.m_FormularItemArray.CopyFrom(PDFFormular.m_FormularItemArray);
            return Doc;
        }

        // ---------------------------------------------------
        protected override async Task<CSuccessResult> OnUpdateData()
        // ---------------------------------------------------
        {
            var res = await base.OnUpdateData();

            if (CSuccessResult.Success(res))
            {
                // m_Parent.m_Parent is the Bautagebuch view. If the stored form is no longer in
                // its list (index -1), nothing is written back, yet the successful result is still
                // returned.
                var index = m_Parent.m_Parent.m_Bautagebuch.m_Formulare.GetList().IndexOf(m_OriginalFormular);
                if (index >= 0)
                {
                    m_Parent.m_Parent.m_Bautagebuch.m_Formulare.GetList()[index].m_FormularItemArray = m_Doc.m_FormularItemArray;
                    m_Parent.m_Parent.m_Bautagebuch.SetModified(true);
                }
            }

            return res;
        }

        // ---------------------------------------------------
        public override SKColor GetColorRahmenEditItems()
        // ---------------------------------------------------
        {
            if (!m_bKannEditieren)
                return SKColors.Black;

            return CColors.m_MFBlau.ToSKColor();
        }

        // ---------------------------------------------------
        public override Task<bool> OnPreChangeItem(CPDFMobilFormularItemBase item)
        // ---------------------------------------------------
        {
            if (!m_bKannEditieren)
                return Task.FromResult(false);

            return base.OnPreChangeItem(item);
        }
    }
}
