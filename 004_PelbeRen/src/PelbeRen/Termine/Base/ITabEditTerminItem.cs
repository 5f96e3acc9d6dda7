using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;

namespace PelbeRen.Termine.Base
{
    /// <summary>
    /// A tab of the appointment input: it is filled from the initial appointment and writes its
    /// values into the appointment that is saved.
    /// </summary>
    public interface ITabEditTerminItem : ITabbedDialogBase
    {
        void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem);
        CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item);
    }

}
