using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PelbeRen.DocView;
using PelbeRen.Kunden.XMLElement;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;

namespace PelbeRen.Kunden.DocView
{
    /// <summary>The customers of a customer file ("KL" list of customers).</summary>
    public class XmlElementKundenDoc : XmlElementComplexData
    {
        public XmlElementValueList_ComplexData<XmlElementKunde> m_XmlData = new XmlElementValueList_ComplexData<XmlElementKunde>("KL", "IT");

        public XmlElementKundenDoc() : base("")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlData);
        }
    }

    /// <summary>
    /// The customer master data (Kunden/*.knd), open to users with main access to customer data.
    /// A search term given at the start (e.g. "tel:" and the number of a call) is put into the
    /// list's search, which finds customers by their names and phone numbers.
    /// </summary>
    public class CKundenDoc : CStammdatenDocument<XmlElementKundenDoc>
    {
        public string m_strSuchbegriffOnStart;

        public override string GetServerTyp() { return "Kunden"; }
        public override string GetProjektFilesBasePath() { return "Kunden"; }
        public override string GetProjektFilesExtension() { return "knd"; }
        public override string GetProjektTitle() { return "Kunden"; }
        public override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Kunden; }
        public override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropKunden; }

        public override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_StammdatenKunden.m_MainZugang;
        }

        public override CView CreateView()
        {
            return new CStammdatenView(this) { m_strSuchbegriffOnStart = m_strSuchbegriffOnStart };
        }

        /// <summary>
        /// With one customer file its customers are listed at once (searched for the start term),
        /// otherwise the file list is shown.
        /// </summary>
        public override Page CreatePageDateiliste()
        {
            var File = GetDefaultFile();
            if (File == null)
                return new PelbeRen.Pages.PageStammdatenDateiListe<CKundenDoc>();
            CView View = CreateView();
            View.FileNameToOpen = File.Name;
            return View;
        }

        public override List<CStammdatenEintrag> GetEintraege()
        {
            var Liste = new List<CStammdatenEintrag>();
            foreach (XmlElementKunde Kunde in m_Daten.m_XmlData.GetList())
            {
                var Details = new System.Text.StringBuilder(Kunde.m_XmlName.Value);
                var Nummern = new System.Text.StringBuilder();
                AppendTelefon(Details, Nummern, Kunde.m_XmlTelefon.Value);
                foreach (var AP in Kunde.m_XmlAPArray.GetList())
                {
                    Details.Append("\nAnsprechpartner: ").Append(AP.m_XmlName.Value);
                    AppendTelefon(Details, Nummern, AP.m_XmlTelefon.Value);
                }
                Liste.Add(new CStammdatenEintrag { m_Text = Kunde.m_XmlName.Value, m_Suchtext = Details.ToString() + Nummern, m_Details = Details.ToString() });
            }
            return Liste;
        }

        /// <summary>A phone number in the details, and as "tel:" number for the search.</summary>
        static void AppendTelefon(System.Text.StringBuilder Details, System.Text.StringBuilder Nummern, string Telefon)
        {
            if (string.IsNullOrWhiteSpace(Telefon))
                return;
            Details.Append(", Tel. ").Append(Telefon);
            Nummern.Append("\ntel:").Append(Telefon);
        }
    }
}
