/*
 * Material content step for the order module. Besides the command, state and network bindings, it
 * decides which material files missing on the device are downloaded: only those the inspection
 * step has placed on its ensured-download material list.
 */
using PelbeRen.Material.Datenaktualisierung;
using ObbeNex.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
  class CDatenaktualisierungAuftrag_DateiContent_Material : CDatenaktualisierung_DateiContent_Material
  {
    /// <summary>
    /// Typed copy of the list step, kept to reach its `m_InspectAuftraege` reference.
    /// </summary>
    CDatenaktualisierungAuftrag_Dateiliste_Material m_Dateiliste_Material;
    /// <summary>
    /// `m_bUpdateOnlyExistentFiles` is set to false so the base also considers files absent on the
    /// device. That is when `UpdateNonExistentFile` is consulted.
    /// </summary>
    public CDatenaktualisierungAuftrag_DateiContent_Material(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierungAuftrag_Dateiliste_Material _Dateiliste) : base(_Parent, _Dateiliste) { m_Dateiliste_Material = _Dateiliste;  m_bUpdateOnlyExistentFiles = false; }

    public override string GetCommand() { return "XamFileMFAuftragMat"; }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberMFAuftragDatenstand.Current.m_PropMaterial;
    }

    #region Hilfsroutinen

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Material;
    }
    protected override bool HabeZugangsrecht()
    {
      return true;
    }

    /// <summary>
    /// Returns false, meaning no download, when either the list step or its inspection step is
    /// null.
    /// </summary>
    private bool UpdateNonExistentFile(string RelFileName)
    {
      if (m_Dateiliste_Material == null) { return false; }
      if (m_Dateiliste_Material.m_InspectAuftraege == null) { return false; }
      // The extension is replaced with `.mat` before the lookup, so a name such as `x.dat` is
      // checked as `x.mat`.
      RelFileName = CFileHelper.GetFilenameWithoutExtension(RelFileName) + ".mat";
      return CDatenaktualisierungAuftrag_InspectAuftraege.IsEnsuredDownload(m_Dateiliste_Material.m_InspectAuftraege.m_EnsureDownload_Material, RelFileName);
    }

    /// <summary>
    /// Wenn die Datei auf der Mobileseite nicht vorhanden ist, wird sie geholt, wenn ihr Download für einen Auftrag sichergestellt werden soll.
    /// </summary>
    protected override bool UpdateNonExistentFile(string SubDir, string FileName)
    {
      // With an empty or null `SubDir`, the bare file name is checked. Otherwise the subdirectory
      // and name are joined with `m_DirectoryTrenner`, so the key matches the relative path.
      if (string.IsNullOrEmpty(SubDir))
      {
        return UpdateNonExistentFile(FileName);
      }
      else
      {
        return UpdateNonExistentFile(SubDir+CPathHelper.m_DirectoryTrenner+FileName);
      }
    }
    #endregion

  }
}
