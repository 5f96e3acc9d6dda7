/*
 * Weather page that, when a construction site is set, gets its location from the site's postal
 * code instead of the base page's lookup. GetLocationNow prefers the site address and falls back
 * to the client address. It then loads the geodata master data and returns the coordinates of the
 * first entry with a matching postal code. It also stores that entry's place name, which
 * GetCurrentOrtText then shows. Without a site, both methods defer to PageWetter.
 */
using System;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Xamarin.Forms.StyleSheets;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.Controls;
using ObbeNex.Stammdaten;
using FenveLio.Wetter;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace PelbeRen.Pages
{
   public class PageWetterMitBaustelleBase : PageWetter
    {
        public XmlElementBaustellenItem Baustelle;
      public String m_BaustelleOrt;

      protected override Xamarin.Essentials.Location GetLocationNow(ref String Fehlermeldung)
      {
         // Reset first, so that a failed lookup does not leave an earlier place name for
         // GetCurrentOrtText.
         m_BaustelleOrt = null;

         if (Baustelle != null)
         {
            String Str = null, PLZ_Str = null, Ort = null, Bundesland = null, Land = null;

            // The construction address is used whenever it is filled. The client address is used
            // only when it is empty. An address that cannot be parsed returns null with the
            // address text in the error message.
            if (!String.IsNullOrEmpty(Baustelle.m_XmlAnschrift_Bau.m_XmlAdresse.Value))
            {
               if (!Baustelle.m_XmlAnschrift_Bau.GetAdressData(out Str, out PLZ_Str, out Ort, out Bundesland, out Land))
               {
                  Fehlermeldung = "PLZ Ort kann nicht ermittelt werden.\n" + Baustelle.m_XmlAnschrift_Bau.m_XmlAdresse.Value;
                  return null;
               }
            }
            else if (!String.IsNullOrEmpty(Baustelle.m_XmlAnschrift_AufGeber.m_XmlAdresse.Value))
            {
               if (!Baustelle.m_XmlAnschrift_AufGeber.GetAdressData(out Str, out PLZ_Str, out Ort, out Bundesland, out Land))
               {
                  Fehlermeldung = "PLZ Ort kann nicht ermittelt werden.\n" + Baustelle.m_XmlAnschrift_AufGeber.m_XmlAdresse.Value;
                  return null;
               }
            }
            else
            {
               Fehlermeldung = "PLZ Ort kann nicht ermittelt werden.\nAuftraggeber-/Baustellenadresse nicht ausgefüllt.";
               return null;
            }

            CStammdaten_Geodaten_Binary Base = new CStammdaten_Geodaten_Binary();

            var Task = Base.LadeStammdaten();
            // Blocks the calling thread until the geodata is loaded. A failed load falls through
            // to the not-found message below.
            Task.Wait();

            if (CSuccessResult.Success(Task.Result))
            {
               foreach (var item in Base.m_ItemArray)
               {
                  // Postal codes are compared ignoring case, and the first match wins.
                  if (CCompare.CompareNoCase(item.m_PLZStr, PLZ_Str) == 0)
                  {
                     m_BaustelleOrt = item.m_Ort;
                     return new Location(item.m_Breite, item.m_Laenge);
                  }
               }
            }

            // Reached when loading failed or no entry has the postal code.
            Fehlermeldung = "PLZ \"" + PLZ_Str + "\" ist nicht in Geodatenbank enthalten.";
            return null;
         }
         else
         {
            return base.GetLocationNow(ref Fehlermeldung);
         }
      }

      protected override String GetCurrentOrtText()
      {
         // The stored place name is used only while a site is set and the last lookup found one.
         // Otherwise the base text is returned.
         if ((Baustelle != null) &&
             (!String.IsNullOrEmpty(m_BaustelleOrt)))
         {
            return m_BaustelleOrt;
         }

         return base.GetCurrentOrtText();
      }
   }
}
