/*
 * Lets the user book material use on a Bautagebuch, in the same way as the machine pages but with
 * an extra step that picks a material file. LadeDaten_CanBlock collects the material files that
 * exist in the material document folder for the file names listed in the order's
 * m_XmlMaterialDatei. GetTabs then shows the file choice only when the number of files found is
 * not exactly one. In OnUpdateData the assistant copies the chosen material, quantity and source
 * file into a new entry, appends it to m_MaterialVerbrauch and marks the document modified. The
 * list page reopens the assistant after each successful booking.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.AssistentBase;

using ObbeNex.DocView;

using LibAuftrag.Tab;
using LibAuftrag.XMLElement;
using LibAuftrag.Pages;
using ObbeNex.XMLHelper;
using ObbeNex.AcrIOReplacement;

namespace LibAuftrag.DocView
{
  class CBautagebuchMaterialEingabeView : CTabbedDialogBaseView_AssistentMode
  {
    internal CBautagebuchDoc m_BautagebuchDoc = null;

    internal CTabHeaderCtrlItem_MaterialdateiWahl _Tab_MaterialdateiWahl;
    /// <summary>
    /// Like the other tab properties, this creates the tab on first use through a virtual factory.
    /// </summary>
    internal CTabHeaderCtrlItem_MaterialdateiWahl m_Tab_MaterialdateiWahl { get { if (_Tab_MaterialdateiWahl == null) { _Tab_MaterialdateiWahl = CreateTabMaterialdateiWahl(); } return _Tab_MaterialdateiWahl; } }
    internal CTabHeaderCtrlItem_MaterialWahl _Tab_MaterialWahl = null;
    internal CTabHeaderCtrlItem_MaterialWahl m_Tab_MaterialWahl { get { if (_Tab_MaterialWahl == null) { _Tab_MaterialWahl = CreateTabMaterialWahl(); } return _Tab_MaterialWahl; } }
    internal CTabHeaderCtrlItem_MaterialMenge _Tab_MaterialMenge = null;
    internal CTabHeaderCtrlItem_MaterialMenge m_Tab_MaterialMenge { get { if (_Tab_MaterialMenge == null) { _Tab_MaterialMenge = CreateTabMaterialMenge(); } return _Tab_MaterialMenge; } }
    protected bool m_bHasTabMenge = true;

    /// <summary>
    /// Names, without extension, of the material files found by LadeDaten_CanBlock; their count
    /// decides whether the file tab is shown.
    /// </summary>
    internal List<string> m_VerfuegbareMaterialdateien = new List<string>();

    public CBautagebuchMaterialEingabeView(CBautagebuchDoc _BautagebuchDoc)
    {
      m_BautagebuchDoc = _BautagebuchDoc;
    }

    protected virtual CTabHeaderCtrlItem_MaterialdateiWahl CreateTabMaterialdateiWahl()
    {
      return new CTabHeaderCtrlItem_MaterialdateiWahl(this);
    }

    protected virtual CTabHeaderCtrlItem_MaterialWahl CreateTabMaterialWahl()
    {
      return new CTabHeaderCtrlItem_MaterialWahl(this);
    }

    protected virtual CTabHeaderCtrlItem_MaterialMenge CreateTabMaterialMenge()
    {
      return new CTabHeaderCtrlItem_MaterialMenge(this);
    }

    /// <summary>
    /// With exactly one file, that file is preselected and the tab is skipped; with none or
    /// several, the tab is shown and m_LastSelMaterialDatei is preselected if set. With none, the
    /// tab has nothing to offer.
    /// </summary>
    protected virtual void AddTabMaterialdateiWahl(IList<ITabbedDialogBaseTab> Array)
    {
      if (m_VerfuegbareMaterialdateien.Count == 1)
      {
        m_Tab_MaterialdateiWahl.m_SelDatei = m_VerfuegbareMaterialdateien[0];
      }
      else
      {
        if (!string.IsNullOrEmpty(m_BautagebuchDoc.m_LastSelMaterialDatei))
        {
          m_Tab_MaterialdateiWahl.SetInitialeSelection(new List<string>(){m_BautagebuchDoc.m_LastSelMaterialDatei});
        }
        Array.Add(m_Tab_MaterialdateiWahl);
      }
    }

    /// <summary>
    /// Order of steps: file choice (when added), then material, then quantity.
    /// </summary>
    protected override void GetTabs(IList<ITabbedDialogBaseTab> Array)
    {
      AddTabMaterialdateiWahl(Array);
      Array.Add(m_Tab_MaterialWahl);
      if (m_bHasTabMenge) { Array.Add(m_Tab_MaterialMenge); }
    }

    /// <summary>
    /// Stores m_SelDatei as the source file, so the entry records which material file it came from;
    /// needs a selection in the material tab, because m_SelMat.m_Item is read without a check.
    /// </summary>
    protected virtual LibAuftrag.XMLElement.XmlElementVerbrauchtesMaterial CreateNewItem()
    {
      LibAuftrag.XMLElement.XmlElementVerbrauchtesMaterial NewItem = new LibAuftrag.XMLElement.XmlElementVerbrauchtesMaterial();
      NewItem.CopyFromViaXml(m_Tab_MaterialWahl.m_SelMat.m_Item);
      NewItem.m_XmlVerbrauchteMenge.Value = m_Tab_MaterialMenge.m_Menge.Value;
      NewItem.m_XmlQuellDatei.Value = m_Tab_MaterialdateiWahl.m_SelDatei;
      return NewItem;
    }

    protected override Task<CSuccessResult> OnUpdateData()
    {
      XmlElementVerbrauchtesMaterial NewItem = CreateNewItem();
      m_BautagebuchDoc.m_MaterialVerbrauch.GetList().Add(NewItem);

      m_BautagebuchDoc.SetModified(true);
      return Task.FromResult(CSuccessResult.OK());
    }

    /// <summary>
    /// Clearing first keeps a reload from adding names twice.
    /// </summary>
    protected override void LadeDaten_CanBlock()
    {
      m_VerfuegbareMaterialdateien.Clear();

      // Used only to get the material document folder and project-file extension.
      PelbeRen.Material.DocView.CMaterialDoc Doc = new PelbeRen.Material.DocView.CMaterialDoc();

      List<String> AllDateien = m_BautagebuchDoc.m_MFAuftrag.m_Data.m_XmlMaterialDatei.GetList();

      foreach (string Datei in AllDateien)
      {
        List<MFFSFile> VorhandeneMaterialFiles = new List<MFFSFile>();
        // Any extension in the order's file name is dropped and the material extension is put in
        // its place; "Stahl.txt" becomes "Stahl." plus that extension. Each file found is added,
        // again without its extension.
        CFileHelper.GetAllFilesMitGleicherGrossKleinschreibung(Doc.GetDocumentFolder(), CFileHelper.GetFilenameWithoutExtension(Datei) + "." + Doc.GetProjektFilesExtension(), VorhandeneMaterialFiles);
        foreach (MFFSFile mf in VorhandeneMaterialFiles)
        {
          m_VerfuegbareMaterialdateien.Add(CFileHelper.GetFilenameWithoutExtension(mf.Name));
        }
      }
    }

    private CHinweisRegiestundenHelper m_HinweisRegiestunden = null;
    protected override void AddContent(bool bIsHoriz, StackLayout Parent)
    {
      CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden, Parent, m_BautagebuchDoc, () =>
      {
        base.AddContent(bIsHoriz, Parent);
      });
    }
  }

  class CBautagebuchMaterialView : PageBaseWithListView<XmlElementVerbrauchtesMaterial>
  {
    internal CBautagebuchDoc m_BautagebuchDoc = null;

    private CShortcutImage m_BtnAdd = null; // == new button

    public CBautagebuchMaterialView(CBautagebuchDoc _BautagebuchDoc)
    {
      m_bHasShortcutPageSchliessen = true;

      m_BautagebuchDoc = _BautagebuchDoc;
    }

    protected override IListViewItemSource<XmlElementVerbrauchtesMaterial> BuildList_CanBlock()
    {
      // Entries come from m_MaterialVerbrauch, the same list OnUpdateData appends to.
      return new CListViewItemSource<XmlElementVerbrauchtesMaterial>(m_BautagebuchDoc.m_MaterialVerbrauch.GetList());
    }

    protected override View CreateMainItemView()
    {
      return CreateMainItemLabel("m_DisplayText");
    }

    protected override string GetTextEmptyList()
    {
      if (!KannEditieren())
      {
        return base.GetTextEmptyList();
      }
      return "Mit \"+\" neuen Materialverbrauch buchen";
    }

    public virtual bool KannEditieren()
    {
      return m_BautagebuchDoc.KannEditieren();
    }

    protected override void AddShortcutMenueEintraege()
    {
      if (KannEditieren())
      {
        AddShortcutImageButton(ref m_BtnAdd, "plus.png", OnNeu);
      }
    }

    public override string GetPageSubTitle()
    {
      return "Materialverbrauch";
    }

    public void OnNeu()
    {
      OnNeu(this,m_BautagebuchDoc,OnDoneNeuesMaterial);
    }
    /// <summary>
    /// Waits 250 ms and then reopens the assistant once; a result that is not a success ends the
    /// loop.
    /// </summary>
    private void OnDoneNeuesMaterial(CSuccessResult Result)
    {
      if (CSuccessResult.Success(Result))
      {
        // Toast usw. zeit/ RenderTime lassen, bevor Dialog gestartet wird
        Device.StartTimer(new TimeSpan(new TimeSpan(0, 0, 0, 0, 250).Ticks), () =>
        {
          OnNeu();
          return false;
        });

      }
    }

    /// <summary>
    /// Static so other pages can start the assistant; without a callback it is not reopened
    /// afterwards.
    /// </summary>
    internal static void OnNeu(PageBaseWithProgress Parent,CBautagebuchDoc BautagebuchDoc,CAssistentMainPage.T_ShowSuccessToast _ShowSuccessToast = null)
    {
      Parent.StartNewPage(new CBautagebuchMaterialEingabeView(BautagebuchDoc) { m_ShowSuccessToast = _ShowSuccessToast}, true);
    }

    /// <summary>
    /// The show page opens whether or not editing is allowed.
    /// </summary>
    public override void OnItemAction(object _Item)
    {
      XmlElementVerbrauchtesMaterial Item = _Item as XmlElementVerbrauchtesMaterial;
      if(Item == null)
      {
        return;
      }
      StartNewPage(new PageMaterialverbrauchShow(this, Item), true);
    }

    private CHinweisRegiestundenHelper m_HinweisRegiestunden = null;
    protected override void AddContent(bool bIsHoriz, StackLayout Parent)
    {
      CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden, Parent, m_BautagebuchDoc, () =>
      {
        base.AddContent(bIsHoriz, Parent);
      });
    }
  }
}
