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
        LastItemType = NurEmail
    }
}
