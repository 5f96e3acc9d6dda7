/*
 * Describes the material files for the shared master-data code. Fixed strings give the server
 * type, folder, extension and title. The network setting and the data-status info are read from
 * the app-wide current configuration. GetEintraege turns the loaded materials into display
 * entries.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.DocView;
using PelbeRen.Material.XMLElement;
using WebServerBase.Datenaktualisierung;
using Xamarin.Forms;

namespace PelbeRen.Material.DocView
{
    /// <summary>
    /// The material files (Material/*.mat); the user picks one when there are several.
    /// </summary>
    public class CMaterialDoc : CStammdatenDocument<XmlElementMaterialDoc>
    {
        public override string GetServerTyp() { return "Material"; }
        public override string GetProjektFilesBasePath() { return "Material"; }
        public override string GetProjektFilesExtension() { return "mat"; }
        public override string GetProjektTitle() { return "Material"; }
        public override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Material; }
        public override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropMaterial; }
        public override Page CreatePageDateiliste() { return new PelbeRen.Pages.PageStammdatenDateiListe<CMaterialDoc>(); }

        public override List<CStammdatenEintrag> GetEintraege()
        {
            var Liste = new List<CStammdatenEintrag>();
            // Builds one entry per material in the loaded document's list, in list order.
            foreach (XmlElementMaterial Mat in m_Daten.m_XmlData.GetList())
            {
                // The same text serves as search text and as details, so a search covers the
                // article number, both short texts and the unit. For example, article 4711 with
                // texts "Rohr" and "" and unit "m" gives "Artikelnummer: 4711\nRohr\n\nEinheit:
                // m", shown under the name "4711 Rohr".
                string Details = string.Format("Artikelnummer: {0}\n{1}\n{2}\nEinheit: {3}", Mat.m_XmlArtikelnummer.Value, Mat.m_XmlKurztext1.Value, Mat.m_XmlKurztext2.Value, Mat.m_XmlMasseinheit.Value);
                Liste.Add(new CStammdatenEintrag { m_Text = Mat.GetName(), m_Suchtext = Details, m_Details = Details });
            }
            return Liste;
        }
    }
}
