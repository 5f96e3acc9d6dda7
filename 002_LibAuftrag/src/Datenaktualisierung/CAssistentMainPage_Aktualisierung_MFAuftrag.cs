/*
 * Main page of the order module's update assistant: it hands the creation delegate and reset flag
 * to the base, reports the shared `MFAuftrag` data-state object, and supplies the instruction
 * texts for syncing through the PC converter.
 */
using JobBasedPrgBase.Datenaktualisierung;
using ObbeNex;
using ObbeNex.Base;
using System.Collections.Generic;
using WebServerBase;
using WebServerBase.Assistenten;

namespace LibAuftrag.Datenaktualisierung
{
  class CAssistentMainPage_Aktualisierung_MFAuftrag : CAssistentMainPage_Aktualisierung_JobBasedPrg
  {
    #region CAssistentMainPage

    public CAssistentMainPage_Aktualisierung_MFAuftrag(T_CreateDatenaktualisierung CreateDatenaktualisierung, bool bResetAll)
      : base(CreateDatenaktualisierung, bResetAll)
    {
    }
    protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
    {
      return CInfoUeberMFAuftragDatenstand.Current;
    }
    #endregion

    /// <summary>
    /// Public list of order identifiers, starting empty.
    /// </summary>
    public List<string> EnsureDownloadAuftraege = new List<string>();

    /// <summary>
    /// Appends three fixed German instruction lines in display order. Existing entries in
    /// `Anweisungen` are kept.
    /// </summary>
    public override void GetHandlungsanweisungSyncMitPCMobilKonverter(List<string> Anweisungen)
    {
      Anweisungen.Add("Starten Sie am PC MF Dach oder MF Handwerk.");
      Anweisungen.Add("Sie können in Reparaturen und in Projekten Aufträge bereitstellen.");
      Anweisungen.Add("In der Auftragsbearbeitung können Sie die Arbeitsdokumentationen importieren.");
    }
  }
}
