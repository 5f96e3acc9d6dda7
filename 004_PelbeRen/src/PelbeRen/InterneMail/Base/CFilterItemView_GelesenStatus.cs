/*
 * Filters internal mail items by read state with a three-entry picker. Index 0 lets every item
 * through, index 1 only items whose read flag is false, and index 2 only items whose flag is true.
 */
using ObbeNex.Base;
using PelbeRen.InterneMail.XMLElement;
using ObbeNex.Pages;
using System.Collections.Generic;

namespace PelbeRen.InterneMail.Base
{
  public class CFilterItemView_GelesenStatus : CFilterItemView_StringPicker
  {
    public CFilterItemView_GelesenStatus(PageBaseWithProgress _Parent) : base(_Parent, "Status gelesen") { }

    /// <summary>
    /// The order of these entries fixes the index values that Enthaelt tests, so reordering them
    /// changes which items pass.
    /// </summary>
    protected override void AddValues(List<string> Array)
    {
      Array.Add("Alles");
      Array.Add("nur ungelesene");
      Array.Add("nur gelesene");
    }

    public bool Enthaelt(XmlElementInterneMailItem Item)
    {
      if (m_SelectedIndex == 1) return !Item.m_XmlGelesen.Value;
      if (m_SelectedIndex == 2) return Item.m_XmlGelesen.Value;
      return true;
    }
  }
}
