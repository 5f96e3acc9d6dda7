/*
 * Adapts a holiday record to the planner list: the row's date and text come straight from the
 * wrapped CFeiertagInfoTermin's date and name, while all other styling is left to the base
 * classes.
 */
using Xamarin.Forms;
using ObbeNex.Base;
using PelbeRen.Termine.Base;
using PelbeRen.BstPlaner.XMLElement;
using ObbeNex.XMLHelper;
using ObbeNex;

namespace PelbeRen.BstPlaner.Base
{
    public class CBstPlanerFeiertagListEntry : CBstPlanerListEntryBase
    {
        private CFeiertagInfoTermin m_Item;
        public CBstPlanerFeiertagListEntry(CFeiertagInfoTermin _Item)
        {
            m_Item = _Item;
        }

        protected override T_Datum GetDatum()
        {
            return m_Item.m_Datum;
        }

        protected override string GetText()
        {
            return m_Item.m_Bezeichnung;
        }
    }
}
