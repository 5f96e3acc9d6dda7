/*
 * Filters internal mail items by one person, picked from every sender and recipient found in the
 * view's data. AddValues builds the picker list from CInterneMailView.GetDaten, and Enthaelt
 * passes an item when the chosen name matches its sender or its recipient.
 */
using ObbeNex.Base;
using PelbeRen.InterneMail.DocView;
using PelbeRen.InterneMail.XMLElement;
using ObbeNex.Pages;
using System.Collections.Generic;

namespace PelbeRen.InterneMail.Base
{
  public class CFilterItemView_Person : CFilterItemView_StringPicker
  {
    private CInterneMailView m_InterneMailView;
    
    public CFilterItemView_Person(CInterneMailView _InterneMailView) : base(_InterneMailView, "Person") 
    {
      m_InterneMailView = _InterneMailView;
    }

    protected string GetCurFilter()
    {
      // An index outside the list, such as -1 when nothing is picked, yields null, which Enthaelt
      // treats as no filter.
      if (m_SelectedIndex < 0 || m_SelectedIndex >= m_Values.Count)
        return null;
      return m_Values[m_SelectedIndex];
    }

    public bool Enthaelt(XmlElementInterneMailItem Item)
    {
      string curFilter = GetCurFilter();
      if (curFilter == null)
        return true;
      if (CCompare.CompareNoCase(curFilter, "Alles") == 0)
        return true;
      // A match on either side is enough, so mails both to and from the person pass.
      if (CCompare.CompareNoCase(curFilter, Item.m_XmlSender.Value) == 0)
        return true;
      if (CCompare.CompareNoCase(curFilter, Item.m_XmlEmpfaenger.Value) == 0)
        return true;

      return false;
    }

    protected override void AddValues(List<string> Array)
    {
      foreach (XmlElementInterneMailItem item in m_InterneMailView.GetDaten())
      {
        SortAddValue(Array, item.m_XmlSender.Value);
        SortAddValue(Array, item.m_XmlEmpfaenger.Value);
      };
      // "Alles" is inserted only after all names are sorted, so it always sits at index 0 and
      // stays out of the ordering.
      Array.Insert(0, "Alles");      
    }

    /// <summary>
    /// Keeps the list sorted and free of duplicates by inserting at the first entry that
    /// CCompare.CompareNoCase ranks after the value. For example, with [A, C] and B ranked between
    /// them, the loop passes A and inserts B at index 1. A value ranked equal to an entry is
    /// dropped, and null or empty values are skipped.
    /// </summary>
    private void SortAddValue(List<string> Array, string Value)
    {
      if (string.IsNullOrEmpty(Value))
        return;
      for (int i = 0; i < Array.Count; i++)
      {
        int cmp = CCompare.CompareNoCase(Value, Array[i]);
        if (cmp == 0)
          return;
        if (cmp < 0)
        {
          Array.Insert(i, Value);
          return;
        }
      }
      Array.Add(Value);
      return;
    }
  }
}
