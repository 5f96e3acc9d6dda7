/*
 * Weather result element for diary entries, built with an empty base name.
 */
namespace LibAuftrag.Wetter
{
    using FenveLio.Wetter;
    
    
    internal class XmlAuftragWetterErgebnis : XmlWetterErgebnis
    {
        
        public XmlAuftragWetterErgebnis() : 
                base("")
        {
        }
    }
}
