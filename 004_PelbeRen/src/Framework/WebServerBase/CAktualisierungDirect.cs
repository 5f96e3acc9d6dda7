using FenveLio.Datenaktualisierung;
using ObbeNex.Base;

namespace WebServerBase.Assistenten
{
    /// <summary>
    /// A module's direct update in the PelbeRen app: its steps record their data state in the
    /// app's CInfoUeberDatenstand.
    /// </summary>
    public abstract class CAktualisierungDirect : CAktualisierungDirectBase
    {
        protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
        {
            return PelbeRen.CInfoUeberDatenstand.Current;
        }
    }
}
