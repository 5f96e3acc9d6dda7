namespace PelbeRen.Termine.DocView
{
    /// <summary>
    /// The kinds of entries in the holiday file (element FeiertagTyp).
    /// </summary>
    public static class CFeiertagInfo
    {
        public const int FEIERTAGTYP_FEIERTAG = 0;
        public const int FEIERTAGTYP_PARTIELL = 1;
        public const int FEIERTAGTYP_JAHRESTAG = 2;
    }
}
