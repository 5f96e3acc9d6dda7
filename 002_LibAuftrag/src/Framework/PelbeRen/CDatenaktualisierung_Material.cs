using PelbeRen.Assistenten;
using PelbeRen.Material.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Material.Datenaktualisierung
{
    /// <summary>The list of the material files (Material/*.mat) on the server.</summary>
    public class CDatenaktualisierung_Dateiliste_Material : CDatenaktualisierung_Dateiliste_Stammdaten
    {
        public CDatenaktualisierung_Dateiliste_Material(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent, new CMaterialDoc())
        {
        }
    }

    /// <summary>The material files that are new or changed on the server, after the list step.</summary>
    public class CDatenaktualisierung_DateiContent_Material : CDatenaktualisierung_DateiContent_Stammdaten
    {
        public CDatenaktualisierung_DateiContent_Material(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste_Material _Dateiliste) : base(_Parent, _Dateiliste, new CMaterialDoc())
        {
        }
    }
}
