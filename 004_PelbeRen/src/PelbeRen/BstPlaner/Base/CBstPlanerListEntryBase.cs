/*
 * Common base for planner list rows. Subclasses supply the date, Execute does nothing unless
 * overridden, and LiegtInVergangenheit reports whether that date compares below today's date,
 * which subclasses use to grey out past rows.
 */
using PelbeRen.BstPlaner.DocView;
using ObbeNex.Base;
using ObbeNex.Extentions;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.BstPlaner.Base
{
    public abstract class CBstPlanerListEntryBase : CSimpleListEntry
    {
        protected abstract T_Datum GetDatum();
        public CBstPlanerListEntryBase()
        {
        }

        public virtual void Execute(PageBaseWithProgress page)
        {
        }

        protected bool LiegtInVergangenheit()
        {
            T_Datum Datum = new T_Datum();
            Datum.SetCurrent();
            return GetDatum().Compare(Datum) < 0;
        }
    }
}
