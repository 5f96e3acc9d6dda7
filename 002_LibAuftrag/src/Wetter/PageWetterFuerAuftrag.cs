/*
 * Weather page for an order that takes its location from the construction-site address.
 * GetLocationNow loads the binary geodata master data and finds the site's postal code, ignoring
 * case. It returns that entry's coordinates and remembers its place name, which GetCurrentOrtText
 * then shows in place of the base text. A missing address or an unmatched postal code yields null
 * plus an error message.
 */
namespace LibAuftrag.Wetter
{
    using FenveLio.Wetter;
    using ObbeNex.Base;
    using ObbeNex.Stammdaten;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    
    
    internal class PageWetterFuerAuftrag : PageWetter
    {
        
        private string m_BaustelleOrt = null;
        
        private global::LibAuftrag.DocView.CMFAuftragDoc m_MFAuftrag;
        
        internal PageWetterFuerAuftrag(global::LibAuftrag.DocView.CMFAuftragDoc _MFAuftrag)
        {
            this.m_MFAuftrag = _MFAuftrag;
        }
        
        protected override Xamarin.Essentials.Location GetLocationNow(ref string Fehlermeldung)
        {
            if (!this.m_MFAuftrag.m_Data.m_BstAdresse.HabeDaten())
            {
                Fehlermeldung = "Baustellenadresse fehlt. PLZ Ort kann nicht ermittelt werden.";
                return null;
            }
            CStammdaten_Geodaten_Binary Geo = new CStammdaten_Geodaten_Binary();
            Task<CSuccessResult> Task = Geo.LadeStammdaten();
            // Wait blocks the calling thread until the geodata has loaded, because this override
            // must return a location synchronously.
            Task.Wait();
            if (CSuccessResult.Success(Task.Result))
            {
                foreach (ObbeNex.Stammdaten.CGeodatenItem_Binary Item in Geo.m_ItemArray)
                {
                    // The first matching entry wins; its Ort is kept for the page text, and its
                    // Breite and Laenge become the location.
                    if (ObbeNex.Base.CCompare.CompareNoCase(Item.m_PLZStr, this.m_MFAuftrag.m_Data.m_BstAdresse.m_XmlPlz.Value) == 0)
                    {
                        this.m_BaustelleOrt = Item.m_Ort;
                        return new Xamarin.Essentials.Location(Item.m_Breite, Item.m_Laenge);
                    }
                }
            }
            // Reached both when loading fails and when no entry matches, so a failed load is also
            // reported as an unknown postal code.
            Fehlermeldung = ("PLZ \"" 
                        + (this.m_MFAuftrag.m_Data.m_BstAdresse.m_XmlPlz.Value + "\" ist nicht in Geodatenbank enthalten."));
            return null;
        }
        
        protected override string GetCurrentOrtText()
        {
            if (!string.IsNullOrEmpty(this.m_BaustelleOrt))
            {
                return this.m_BaustelleOrt;
            }
            return base.GetCurrentOrtText();
        }
    }
}
