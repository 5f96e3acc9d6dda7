/*
 * Document type that overrides CreateDoc to make CDokumentDoc_Txt documents, passing its three
 * names unchanged to CDocumentTyp.
 */
using PelbeRen.Dokument.DocView;
using PelbeRen.Dokument.Base;

namespace PelbeRen.Dokument.Base
{
    public  class CDocumentTyp_TxtBase : CDocumentTyp
    {
        public CDocumentTyp_TxtBase(string _Type, string _PluralName, string _SingularName) : base(_Type, _PluralName, _SingularName)
        {
        }

        public override CDokumentBaseDoc CreateDoc()
        {
            // The document class here is CDokumentDoc_Txt, not a type named after TxtBase; it gets
            // this type object.
            return new CDokumentDoc_Txt(this);
        }
    }
}
