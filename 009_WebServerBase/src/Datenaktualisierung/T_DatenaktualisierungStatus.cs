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
        Cancelled
    }

}
