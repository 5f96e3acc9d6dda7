using ObbeNex.Base;

namespace WebServerBase.Base
{
    /// <summary>
    /// The data state of an app that syncs with the web server: every recorded try also refreshes
    /// the app's widgets (UpdateWidgets), which show the data state.
    /// </summary>
    public abstract class CInfoUeberDatenstandWebserverBase : CInfoUeberDatenstandBase
    {
        protected abstract void UpdateWidgets(IDatenaktualisierungBase Datenaktualisierung);

        protected override void OnSetNow(CDatenstandInfo Info, CSuccessResult Result, IDatenaktualisierungBase Datenaktualisierung)
        {
            base.OnSetNow(Info, Result, Datenaktualisierung);
            UpdateWidgets(Datenaktualisierung);
        }
    }
}
