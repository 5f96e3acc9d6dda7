namespace ObbeNex.XMLHelper
{
    /// <summary>
    /// A master-data record that carries the time it happened (e.g. a call); lists of them are kept
    /// newest first.
    /// </summary>
    public abstract class XmlElementStammdatenMitZeitstempel : XmlElementStammdaten
    {
        public XmlElementStammdatenMitZeitstempel(string _Name) : base(_Name)
        {
        }

        protected abstract XmlElementDataValueZeitstempel GetXmlZeitstempel();

        public System.DateTime GetZeitstempel()
        {
            return GetXmlZeitstempel().Value;
        }
    }
}
