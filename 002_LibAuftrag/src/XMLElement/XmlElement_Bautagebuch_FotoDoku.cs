/*
 * Diary photo-documentation element that only passes its name to the shared photo-documentation
 * resync base.
 */
namespace LibAuftrag.XMLElement
{
    internal class XmlElement_Bautagebuch_FotoDoku : global::ObbeNex.AlmeNo.XmlElement_ReSyncVonPC_FotoDokuItem
    {
        
        public XmlElement_Bautagebuch_FotoDoku(string _Name) : 
                base(_Name)
        {
        }
    }
}
