namespace WebServerBase.Datenaktualisierung
{
    public enum T_DatenaktualisierungStatus
    {
        /// <summary>
        /// Values carry no explicit numbers, so their order sets the stored integers.
        /// </summary>
        WarteAufStart,
        InArbeit,
        ZugangsRechtFehlt,
        BeendetDaMetered,
        BeendetDaAusgeschaltet,
        Fehler,
        Abgeschlossen,
        Cancelled,

        /// <summary>
        /// Shown only as information; the step does no transfer of its own.
        /// </summary>
        INFO,
        /// <summary>
        /// Skipped because the user has the main access to that area, so the reduced list is not
        /// needed.
        /// </summary>
        Nicht_ausgefuehrt_HauptZugangAktiv,

        /// <summary>
        /// Names the callers use for the end states above; they share their stored integers.
        /// </summary>
        Running_Successfull = Abgeschlossen,
        Running_Failed = Fehler
    }

}
