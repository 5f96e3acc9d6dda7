using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;

namespace PelbeRen.Droid
{
    /// <summary>
    /// A reminder notification's switch-off: the planner opens with it as its start data and, once its list is
    /// built, switches the named appointment's reminder off (CTerminView.ErinnerungAusschalten).
    /// </summary>
    public class CStartData_ErinnerungAusschalten : CStartApplicationWithData, ITerminWidgetStartApplicationWithData
    {
        readonly CErinnerungAusschaltenData m_Data;

        public CStartData_ErinnerungAusschalten(CErinnerungAusschaltenData _Data)
        {
            m_Data = _Data;
        }

        public override async void BehandleStart(PageBaseWithProgress MainPage)
        {
            await MainPage.StartNewPage(new CTerminDoc(this).CreateView(), true);
        }

        public void BehandleTerminStart(CTerminView View)
        {
            View.ErinnerungAusschalten(m_Data);
        }
    }
}
