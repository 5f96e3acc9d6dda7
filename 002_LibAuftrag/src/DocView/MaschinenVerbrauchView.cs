/*
 * Lets the user book machine usage on a Bautagebuch. The list page shows the document's
 * m_MaschinenVerbrauch entries, and its "+" opens an assistant that picks a machine and then a
 * quantity. In OnUpdateData the assistant copies the chosen machine into a new
 * XmlElementVerbrauchteMaschine, appends it to that list and marks the document modified. After a
 * successful booking started from the list page, the page opens the assistant again after a short
 * delay, so several machines can be entered in a row.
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
using LibAuftrag.XMLElement;
using LibAuftrag.Tab;
using LibAuftrag.Pages;

namespace LibAuftrag.DocView
{
  class CBautagebuchMaschinenEingabeView : CTabbedDialogBaseView_AssistentMode
  {
    protected CBautagebuchDoc m_BautagebuchDoc;

    internal CTabHeaderCtrlItem_MaschinenWahl _Tab_MaschinenWahl = null;
    /// <summary>
    /// The tab is created on first access through the virtual factory, so a subclass can supply its
    /// own tab type.
    /// </summary>
    internal CTabHeaderCtrlItem_MaschinenWahl m_Tab_MaschinenWahl { get { if (_Tab_MaschinenWahl == null) { _Tab_MaschinenWahl = CreateTabMaschinenWahl(); } return _Tab_MaschinenWahl; } }
    internal CTabHeaderCtrlItem_MaschinenMenge _Tab_MaschinenMenge = null;
    internal CTabHeaderCtrlItem_MaschinenMenge m_Tab_MaschinenMenge { get { if (_Tab_MaschinenMenge == null) { _Tab_MaschinenMenge = CreateTabMaschinenMenge(); } return _Tab_MaschinenMenge; } }

    /// <summary>
    /// When false, GetTabs leaves the quantity tab out; CreateNewItem still reads
    /// m_Tab_MaschinenMenge, which the lazy property then creates.
    /// </summary>
    protected bool m_bHasTabMenge = true;

    public CBautagebuchMaschinenEingabeView(CBautagebuchDoc _BautagebuchDoc)
    {
      m_BautagebuchDoc = _BautagebuchDoc;
    }

    protected virtual CTabHeaderCtrlItem_MaschinenWahl CreateTabMaschinenWahl()
    {
      return new CTabHeaderCtrlItem_MaschinenWahl(this);
    }

    protected virtual CTabHeaderCtrlItem_MaschinenMenge CreateTabMaschinenMenge()
    {
      return new CTabHeaderCtrlItem_MaschinenMenge(this);
    }

    /// <summary>
    /// The order in which tabs are added is the order of the steps: machine choice first, then
    /// quantity.
    /// </summary>
    protected override void GetTabs(IList<ITabbedDialogBaseTab> Array)
    {
      Array.Add(m_Tab_MaschinenWahl);
      if (m_bHasTabMenge) { Array.Add(m_Tab_MaschinenMenge); }
    }

    private CHinweisRegiestundenHelper m_HinweisRegiestunden = null;
    protected override void AddContent(bool bIsHoriz, StackLayout Parent)
    {
      // The helper gets the base layout as a callback so its hint and the tabs are built together.
      CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden, Parent, m_BautagebuchDoc, () =>
      {
        base.AddContent(bIsHoriz, Parent);
      });

    }

    /// <summary>
    /// Needs a machine selected in the choice tab, because m_SelMat.m_Item is read without a check;
    /// the machine's data is copied over via XML, then the quantity goes into m_XmlBedarf.
    /// </summary>
    protected virtual XmlElementVerbrauchteMaschine CreateNewItem()
    {
      XmlElementVerbrauchteMaschine NewItem = new XmlElementVerbrauchteMaschine();
      NewItem.CopyFromViaXml(m_Tab_MaschinenWahl.m_SelMat.m_Item);
      NewItem.m_XmlBedarf.Value = m_Tab_MaschinenMenge.m_Menge.Value;
      return NewItem;
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task; the new entry goes to the end of
    /// the document's list.
    /// </summary>
    protected override Task<CSuccessResult> OnUpdateData()
    {
      XmlElementVerbrauchteMaschine NewItem = CreateNewItem();
      m_BautagebuchDoc.m_MaschinenVerbrauch.GetList().Add(NewItem);
      m_BautagebuchDoc.SetModified(true);
      return Task.FromResult(ObbeNex.Base.CSuccessResult.OK());
    }
  }

  class CBautagebuchMaschinenView : PageBaseWithListView<XmlElementVerbrauchteMaschine>
  {
    internal CBautagebuchDoc m_BautagebuchDoc = null;

    private CShortcutImage m_BtnAdd = null; // == new button

    public CBautagebuchMaschinenView(CBautagebuchDoc _BautagebuchDoc)
    {
      m_bHasShortcutPageSchliessen = true;

      m_BautagebuchDoc = _BautagebuchDoc;
    }

    protected override IListViewItemSource<XmlElementVerbrauchteMaschine> BuildList_CanBlock()
    {
      // Entries come from m_MaschinenVerbrauch, the same list OnUpdateData appends to.
      return new CListViewItemSource<XmlElementVerbrauchteMaschine>(m_BautagebuchDoc.m_MaschinenVerbrauch.GetList());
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
      return "Mit \"+\" neue Maschinenbenutzung buchen";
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
      return "Maschinenbenutzung";
    }

    /// <summary>
    /// OnDoneNeueMaschinen is passed as the success callback, and it calls this method again, which
    /// makes the repeat loop.
    /// </summary>
    public void OnNeu()
    {
      OnNeu(this, m_BautagebuchDoc, OnDoneNeueMaschinen);
    }
    /// <summary>
    /// Waits 250 ms before reopening; returning false from the timer callback makes it run only
    /// once. A result that is not a success ends the loop.
    /// </summary>
    private void OnDoneNeueMaschinen(CSuccessResult Result)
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
    /// Static so other pages can start the assistant; without a callback the assistant is not
    /// reopened afterwards.
    /// </summary>
    internal static void OnNeu(PageBaseWithProgress Parent,CBautagebuchDoc BautagebuchDoc,CAssistentMainPage.T_ShowSuccessToast _ShowSuccessToast = null)
    {
      Parent.StartNewPage(new CBautagebuchMaschinenEingabeView(BautagebuchDoc) { m_ShowSuccessToast = _ShowSuccessToast },true);
    }

    /// <summary>
    /// Unlike the notes page, the show page opens whether or not editing is allowed.
    /// </summary>
    public override void OnItemAction(object _Item)
    {
      XmlElementVerbrauchteMaschine Item = _Item as XmlElementVerbrauchteMaschine;
      if(Item == null)
      {
        return;
      }
      StartNewPage(new PageMaschinenverbrauchShow(this, Item),true);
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
