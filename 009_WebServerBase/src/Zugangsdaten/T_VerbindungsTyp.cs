namespace WebServerBase.Zugangsdaten
{
    public enum T_VerbindungsTyp 
    {
        Unbekannt,
        WebServer,
        MobilKonverter,
        NurEmail,

        /// <summary>
        /// Unbekannt lies outside the First to Last range, so iterating that range skips it.
        /// </summary>
        FirstItemType = WebServer,
        LastItemType = NurEmail,

        /// <summary>
        /// Product names of the two server kinds, used by the order app.
        /// </summary>
        VerbindungsTyp_MFWebServer = WebServer,
        VerbindungsTyp_Seltavex = MobilKonverter
    }
}
