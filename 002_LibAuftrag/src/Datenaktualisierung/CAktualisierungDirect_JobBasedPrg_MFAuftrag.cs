/*
 * Builds the ordered list of data-update steps for the order module and ties them to the shared
 * `CInfoUeberMFAuftragDatenstand.Current` state. File-list steps are created first and passed into
 * the constructors of their matching content steps. The job and site-planner content steps go into
 * `CDatenaktualisierungAuftrag_InspectAuftraege`, which the material, picture and form steps then
 * receive, so the order of construction here matters. Two groups are optional: the PDF-JPEG form
 * step depends on a static flag, and the absence list and content depend on
 * `ZeigeAbwesenheiten()`.
 */
using JobBasedPrgBase.Datenaktualisierung;
using ObbeNex;
using ObbeNex.Base;
using System.Collections.Generic;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
  public class CAktualisierungDirect_JobBasedPrg_MFAuftrag : CAktualisierungDirect_JobBasedPrg
  {
    #region CAktualisierungDirect_JobBasedPrg

    /// <summary>
    /// Static so the same step list can be built without an instance. `AddAktualisierungen` uses it
    /// for this class. It only appends to `Liste`, keeping any entries the caller already added,
    /// and adds each step exactly once in the order written.
    /// </summary>
    public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
    {
      CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag Dateiliste_BagToPc = new CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag(AssistentSchritt);
      // This job list is flagged with `m_bSrcDateilistePC = true`. The `Bautagebuch` list below is
      // explicitly flagged `false`.
      Dateiliste_BagToPc.m_bSrcDateilistePC = true;
      Liste.Add(Dateiliste_BagToPc);

      // The content step holds a reference to the list step built above. That is why the list is
      // created first.
      CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag JobVomPC = new CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag(AssistentSchritt, Dateiliste_BagToPc);
      Liste.Add(JobVomPC);

      CDatenaktualisierung_Dateiliste_Jobs_Bautagebuch Dateiliste_Bautagebuch = new CDatenaktualisierung_Dateiliste_Jobs_Bautagebuch(AssistentSchritt);
      Dateiliste_Bautagebuch.m_bSrcDateilistePC = false;
      Liste.Add(Dateiliste_Bautagebuch);

      Liste.Add(new CDatenaktualisierung_DateiContent_SendeJobZumPC_Bautagebuch(AssistentSchritt, Dateiliste_Bautagebuch));

      Liste.Add(new CDatenaktualisierungAuftrag_Nutzer(AssistentSchritt));
      Liste.Add(new CDatenaktualisierungAuftrag_Baustellen(AssistentSchritt));

      Liste.Add(new CDatenaktualisierungAuftrag_StammdatenZeit(AssistentSchritt));
      Liste.Add(new CDatenaktualisierungAuftrag_Feiertag(AssistentSchritt));

      // Both objects are constructed before either is added, because the content step needs the
      // list in its constructor.
      CDatenaktualisierungAuftrag_Dateiliste_BstPlaner Dateiliste_BstPlaner = new CDatenaktualisierungAuftrag_Dateiliste_BstPlaner(AssistentSchritt);
      CDatenaktualisierungAuftrag_DateiContent_BstPlaner DateiContent_BstPlaner = new CDatenaktualisierungAuftrag_DateiContent_BstPlaner(AssistentSchritt, Dateiliste_BstPlaner);
      Liste.Add(Dateiliste_BstPlaner);
      Liste.Add(DateiContent_BstPlaner);

      // Collects the two content steps whose results this step inspects. Every later step that
      // takes `PostLoadInspectAuftraege` needs this instance, so it must be created here, before
      // them.
      CDatenaktualisierungAuftrag_InspectAuftraege PostLoadInspectAuftraege = new CDatenaktualisierungAuftrag_InspectAuftraege(AssistentSchritt, new CDatenaktualisierungBase[] { JobVomPC, DateiContent_BstPlaner });
      Liste.Add(PostLoadInspectAuftraege);

      // The material file list receives the inspection step. The material content step later reads
      // it through `m_InspectAuftraege`.
      CDatenaktualisierungAuftrag_Dateiliste_Material Dateiliste_Material = new CDatenaktualisierungAuftrag_Dateiliste_Material(AssistentSchritt, PostLoadInspectAuftraege);
      Liste.Add(Dateiliste_Material);
      Liste.Add(new CDatenaktualisierungAuftrag_DateiContent_Material(AssistentSchritt, Dateiliste_Material));

      Liste.Add(new CDatenaktualisierungAuftrag_DateiContent_Picture(PostLoadInspectAuftraege, AssistentSchritt));
      Liste.Add(new MobilFormular.CDatenaktualisierungAuftrag_DateiContent_FormularFile_FormXml(PostLoadInspectAuftraege, AssistentSchritt));
      Liste.Add(new MobilFormular.CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDF(PostLoadInspectAuftraege, AssistentSchritt));
      // The PDF-JPEG step is added only while this static flag is true. Otherwise only the XML and
      // PDF form steps run.
      if (MobilFormular.CPDFMobilFormularItemBase.m_UsingPDFJPeg)
      {
        Liste.Add(new MobilFormular.CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDFJPeg(PostLoadInspectAuftraege, AssistentSchritt));
      }

      // Absence data is fetched only when the main page says absences are shown. When it returns
      // false, neither the list nor the content step is added.
      if(Pages.MainPageMFAutftrag.ZeigeAbwesenheiten())
      {
        CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten Dateiliste_Abwesenheiten = new CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten(AssistentSchritt);
        CDatenaktualisierungAuftrag_DateiContent_Abwesenheiten DateiContent_Abwesenheiten = new CDatenaktualisierungAuftrag_DateiContent_Abwesenheiten(AssistentSchritt, Dateiliste_Abwesenheiten);
        Liste.Add(Dateiliste_Abwesenheiten);
        Liste.Add(DateiContent_Abwesenheiten);
      }
      Liste.Add(new CDatenaktualisierungAuftrag_Maschinen(AssistentSchritt));
    }
    protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
    {
      AddTo(AssistentSchritt, Liste);
    }
    #endregion
    /// <summary>
    /// Returns the same shared state object that the main page and both assistant steps report.
    /// </summary>
    protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
    {
      return CInfoUeberMFAuftragDatenstand.Current;
    }
  }
}
