using PelbeRen.ZeitmgmtStdZettel.DocView;

namespace PelbeRen.ZeitmgmtStdZettelGes.DocView
{
    /// <summary>
    /// The time sheets of all workers as the server sends them (Zeitmgmt/StdZettelGes.XINI);
    /// they are only shown, not entered here.
    /// </summary>
    public class CStdZettelGesDoc : CStdZettelDoc
    {
        public CStdZettelGesDoc()
        {
            m_Filename = "StdZettelGes." + GetProjektFilesExtension();
        }

        public override string GetProjektTitle() { return "Stundenzettel gesamt"; }

        protected override CStdZettelView CreateStdZettelView() { return new CStdZettelGesView(this); }
    }

    /// <summary>The sheets of all workers, without entering or editing.</summary>
    public class CStdZettelGesView : CStdZettelView
    {
        public CStdZettelGesView(CStdZettelGesDoc _Doc) : base(_Doc)
        {
            // The refresh fetches the list of all workers, not the own sheets.
            m_AktualisierungDirect = new Datenaktualisierung.CAktualisierungDirect_StdZettelGes();
        }

        public override bool KannEditieren() { return false; }
    }
}
