using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.Anrufmonitor.DocView;

namespace PelbeRen.Droid
{
    /// <summary>The phone's own calls, read from the call log (not a file), shown as the office call list is.</summary>
    public class CAnruflisteDoc_Handy : CAnruflisteDoc
    {
        public override string GetProjektTitle()
        {
            return "Anrufe Handy";
        }

        public override CView CreateView()
        {
            return new CAnruflisteView_Handy(this);
        }
    }

    /// <summary>The call list view without the office list's update and data state.</summary>
    public class CAnruflisteView_Handy : CAnruflisteView
    {
        public CAnruflisteView_Handy(CAnruflisteDoc _Doc) : base(_Doc)
        {
            m_AktualisierungDirect = null;
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return null;
        }
    }
}
