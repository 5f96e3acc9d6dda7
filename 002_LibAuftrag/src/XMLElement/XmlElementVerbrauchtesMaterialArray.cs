/*
 * List of consumed-material elements stored under the MAT array tag and IT item tag.
 * GetAnzahlBuchungenFuer counts the entries whose service GUID exactly equals the argument, using
 * case-sensitive string equality. For example, three entries carrying that GUID return 3.
 */
namespace LibAuftrag.XMLElement
{
    using ObbeNex.XMLHelper;
    
    
    internal class XmlElementVerbrauchtesMaterialArray : global::ObbeNex.XMLHelper.XmlElementValueList_ComplexData<XmlElementVerbrauchtesMaterial>
    {
        
        public XmlElementVerbrauchtesMaterialArray() : 
                base(XmlElementVerbrauchtesMaterial.XMLNAME_ARRAY, XmlElementVerbrauchtesMaterial.XMLNAME_ITEM)
        {
        }
        
        public int GetAnzahlBuchungenFuer(string LeistungGuid)
        {
            int Anzahl = 0;
            foreach (XmlElementVerbrauchtesMaterial Item in this.GetList())
            {
                if (Item.m_XmlLeistungGuid.Value.Equals(LeistungGuid))
                {
                    Anzahl++;
                }
            }
            return Anzahl;
        }
    }
}
