/*
 * Shows the notes of a Bautagebuch document as a list page and opens pages to add or show a note.
 * The abstract base turns each string returned by GetNotizen into a CNotizItem and keeps that
 * string's position in the list. The two subclasses only choose which string list is shown and
 * which subtitle is used. The "+" button, the empty-list hint and opening a note all depend on
 * KannEditieren, which the internal-notes page overrides.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.AssistentBase;
using ObbeNex.XMLHelper;


using ObbeNex.DocView;
using LibAuftrag.XMLElement;
using LibAuftrag.Pages;

namespace LibAuftrag.DocView
{
  /// <summary>
  /// Wraps one note string for the list page; CreateMainItemView binds the label to m_DisplayText
  /// by name, so renaming that property breaks the display.
  /// </summary>
  class CNotizItem : CListViewItem, IMatchSuchbegriff
  {
    public string m_Notiz;
    /// <summary>
    /// Position of the note in the list GetNotizen returned when BuildList_CanBlock ran; for
    /// example, 2 means the third string of that list.
    /// </summary>
    public int m_IndexInDocList;

    public string m_DisplayText { get { return m_Notiz; } }

    internal CNotizItem(string _str, int _IndexInDocList)
    {
      m_Notiz = _str;
      m_IndexInDocList = _IndexInDocList;
    }

    /// <summary>
    /// Search filter: true when CCommon.Contains finds Suchbegriff in the note text.
    /// </summary>
    public bool Match(string Suchbegriff)
    {
      return CCommon.Contains(m_Notiz, Suchbegriff);
    }

  }

  internal abstract class CBautagebuchNotizBaseView : PageBaseWithListView<CNotizItem>
  {
    internal CBautagebuchDoc m_BautagebuchDoc = null;

    internal List<CNotizItem> m_Notizen = new List<CNotizItem>();

    public CBautagebuchNotizBaseView(CBautagebuchDoc _BautagebuchDoc)
    {
      m_bHasShortcutPageSchliessen = true;

      m_BautagebuchDoc = _BautagebuchDoc;
    }

    /// <summary>
    /// Rebuilds m_Notizen on each call, and clearing it first keeps items from piling up; notes
    /// ["a","b"] give the items ("a",0) and ("b",1).
    /// </summary>
    protected override IListViewItemSource<CNotizItem> BuildList_CanBlock()
    {
      m_Notizen.Clear();
      List<String> AllItems = GetNotizen().GetList();
      for (int i = 0; i < AllItems.Count; ++i)
      {
        m_Notizen.Add(new CNotizItem(AllItems[i], i));
      }

      return new CListViewItemSource<CNotizItem>(m_Notizen);
    }

    private CShortcutImage m_BtnAdd = null; // == new button

    protected override View CreateMainItemView()
    {
      return CreateMainItemLabel("m_DisplayText");
    }

    /// <summary>
    /// Shows the hint to press "+" only when the page can edit, which matches when
    /// AddShortcutMenueEintraege adds that button; otherwise the base text is used.
    /// </summary>
    protected override string GetTextEmptyList()
    {
      if (!KannEditieren())
      {
        return base.GetTextEmptyList();
      }
      return "Mit \"+\" neue Notiz";
    }

    public virtual bool KannEditieren()
    {
      return m_BautagebuchDoc.KannEditieren();
    }

    protected override void AddShortcutMenueEintraege()
    {
      if (KannEditieren())
      {
        // ref lets the helper store the created button in m_BtnAdd.
        AddShortcutImageButton(ref m_BtnAdd, "plus.png",OnNeu);
      }
    }

    public abstract XmlElementValueList_String GetNotizen();

    internal void OnNeu()
    {
      OnNeu(this);
    }

    /// <summary>
    /// Passing null as the item makes the edit page work on a new note; Parent lets a page other
    /// than this list start it.
    /// </summary>
    internal void OnNeu(PageBaseWithProgress Parent)
    {
      Parent.StartNewPage(new CBautagebuchNotizEdit(this, null), true);
    }

    /// <summary>
    /// A tapped note opens its show page only when editing is allowed; otherwise the tap, like one
    /// on any non-CNotizItem object, does nothing.
    /// </summary>
    public override void OnItemAction(object _Item)
    {
      CNotizItem NotizItem = _Item as CNotizItem;
      if (NotizItem == null)
      {
        return;
      }
      if (KannEditieren())
      {
        StartNewPage(new CBautagebuchNotizShow(this, NotizItem), true);
      }
    }

    public abstract override string GetPageSubTitle();

    private CHinweisRegiestundenHelper m_HinweisRegiestunden = null;
    /// <summary>
    /// The helper receives the base layout as a callback so it can place its hint together with the
    /// normal list content; m_HinweisRegiestunden keeps the helper's instance between calls.
    /// </summary>
    protected override void AddContent(bool bIsHoriz, StackLayout Parent)
    {
      CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden, Parent, m_BautagebuchDoc, () =>
      {
        base.AddContent(bIsHoriz, Parent);
      });
    }

  }

  class CBautagebuchNotizView : CBautagebuchNotizBaseView
  {
    public CBautagebuchNotizView(CBautagebuchDoc _BautagebuchDoc)
      : base(_BautagebuchDoc)
    {
    }

    public override XmlElementValueList_String GetNotizen()
    {
      return m_BautagebuchDoc.m_XmlNotizen;
    }
    public override string GetPageSubTitle()
    {
      return "Notizen";
    }
  }

  class CBautagebuchInterneNotizView : CBautagebuchNotizBaseView
  {
    public CBautagebuchInterneNotizView(CBautagebuchDoc _BautagebuchDoc)
      : base(_BautagebuchDoc)
    {
    }

    public override XmlElementValueList_String GetNotizen()
    {
      return m_BautagebuchDoc.m_XmlInterneNotizen;
    }

    public override string GetPageSubTitle()
    {
      return "interne Notizen";
    }

    /// <summary>
    /// Unlike the base, this ignores m_BautagebuchDoc.KannEditieren and blocks editing only when
    /// the document is read-only.
    /// </summary>
    public override bool KannEditieren()
    {
      if (m_BautagebuchDoc.m_bReadOnly)
      {
        return false;
      }
      return true;
    }

  }

}
