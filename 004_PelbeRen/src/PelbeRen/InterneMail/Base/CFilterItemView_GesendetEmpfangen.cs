/*
 * Filters internal mail items by direction with a three-entry picker. Index 0 passes every item,
 * index 1 only items the item reports as sent, and index 2 only items it reports as received.
 */
using ObbeNex.Base;
using PelbeRen.InterneMail.XMLElement;
using ObbeNex.Pages;
using System.Collections.Generic;

namespace PelbeRen.InterneMail.Base
{
  public class CFilterItemView_GesendetEmpfangen : CFilterItemView_StringPicker
  {
    public CFilterItemView_GesendetEmpfangen(PageBaseWithProgress _Parent) : base(_Parent, "Ein-/Ausgang") { }

    /// <summary>
    /// The order of the entries gives the indexes checked in Enthaelt.
    /// </summary>
    protected override void AddValues(List<string> Array)
    {
      Array.Add("Alles");
      Array.Add("nur gesendete");
      Array.Add("nur empfangene");
    }

    public bool Enthaelt(XmlElementInterneMailItem Item)
    {
      if (m_SelectedIndex == 1) return Item.IstGesendeteIMail();
      if (m_SelectedIndex == 2) return Item.IstEmpfangeneIMail();
      return true;
    }
  }
}
