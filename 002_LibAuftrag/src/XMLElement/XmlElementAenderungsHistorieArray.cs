/*
 * Keeps the change history of an order as a list of history items stored under the items' element
 * name, and renders the whole history as one text.
 */
using System.Text;

using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementAenderungsHistorieArray : XmlElementValueList_ComplexData<XmlElementAenderungsHistorieItem>
    {
        public XmlElementAenderungsHistorieArray()
            : base(XmlElementAenderungsHistorieItem.XMLName_MFAuftragAenderungsHistorie_Item, "")
        { }

        /// <summary>
        /// Joins the item texts with "\n" between them and none before the first. An empty list
        /// yields "", and two items with texts A and B yield "A\nB".
        /// </summary>
        internal string GetText()
        {
            StringBuilder strValue = new StringBuilder();
            foreach (XmlElementAenderungsHistorieItem Item in GetList())
            {
                if (strValue.Length > 0)
                {
                    strValue.Append("\n");
                }
                strValue.Append(Item.GetText());
            }
            return strValue.ToString();
        }
    }
}
