/*
 * Keeps planner items sorted by their Compare. Insert puts a new item before the first existing
 * item it compares below, so equal items keep their arrival order. It appends when no such item
 * exists or the list is empty.
 */
using ObbeNex.Base;
using PelbeRen.BstPlaner.XMLElement;

namespace PelbeRen.BstPlaner.Base
{
    public class CBstPlanerListe : System.Collections.Generic.List<XmlElementBstPlaner>
    {
        public void Insert(XmlElementBstPlaner BstPlaner)
        {
            for (int i = 0; i < this.Count; i++)
            {
                var it = this[i];

                if (BstPlaner.Compare(it) < 0)
                {
                    base.Insert(i, BstPlaner);
                    return;
                }
            }
            base.Add(BstPlaner);
        }
    }
}
