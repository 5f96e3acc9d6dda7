namespace PlattformSpecific
{
    /// <summary>How a file is handed to another app (CPlattformSpecific.DateiUebergeben).</summary>
    public enum T_DateiUebergabe
    {
        Teilen,
        ExternOeffnen,
        EMail,
    }
}
