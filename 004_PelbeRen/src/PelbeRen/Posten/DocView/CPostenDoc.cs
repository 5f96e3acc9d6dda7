/*
 * Describes the cost item files for the shared master-data code. Fixed strings give the server
 * type, folder, extension and title. The network setting and the data-status info are read from
 * the app's current configuration. GetEintraege builds one display entry per loaded cost item.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.DocView;
using PelbeRen.Posten.XMLElement;
using WebServerBase.Datenaktualisierung;
using Xamarin.Forms;

namespace PelbeRen.Posten.DocView
{
    /// <summary>
    /// The cost item files (Posten/*.pos); a tap on an item shows its long text.
    /// </summary>
    public class CPostenDoc : CStammdatenDocument<XmlElementPostenDoc>
    {
        public override string GetServerTyp() { return "Posten"; }
        public override string GetProjektFilesBasePath() { return "Posten"; }
        public override string GetProjektFilesExtension() { return "pos"; }
        public override string GetProjektTitle() { return "Posten"; }
        public override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Posten; }
        public override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropPosten; }
        public override Page CreatePageDateiliste() { return new PelbeRen.Pages.PageStammdatenDateiListe<CPostenDoc>(); }

        public override List<CStammdatenEintrag> GetEintraege()
        {
            var Liste = new List<CStammdatenEintrag>();
            foreach (XmlElementPosten Posten in m_Daten.m_XmlData.GetList())
            {
                // The search text covers number, short text, long text and unit, while the details
                // show only the long text. For example, number "01.02", short text "Putz" and unit
                // "m2" give the name "01.02 Putz" and the search text "01.02 Putz\n" plus the long
                // text plus "\nEinheit: m2".
                string Details = string.Format("{0} {1}\n{2}\nEinheit: {3}", Posten.m_XmlNummer.Value, Posten.m_XmlKText.Value, Posten.m_XmlLText.Value, Posten.m_XmlMass.Value);
                Liste.Add(new CStammdatenEintrag { m_Text = Posten.GetName(), m_Suchtext = Details, m_Details = Posten.m_XmlLText.Value });
            }
            return Liste;
        }
    }
}
