namespace WebServerBase.Datenaktualisierung
{
    public enum T_DatenaktualisierungNetworkTyp
    {
        #region enum

        Never = 0,
        Always = 1,
        NotMetered = 2,

        /// <summary>
        /// Range bounds alias real values, so loops over FirstValue to LastValue cover 0 to 2.
        /// </summary>
        FirstValue = Never,
        LastValue = NotMetered,

        /// <summary>
        /// Runs in the foreground update only, never in the background job.
        /// </summary>
        NotBackground = 3,
        /// <summary>
        /// A plain on/off setting.
        /// </summary>
        Boolean = 4,

        /// <summary>
        /// Effective types of a step: switched off, or held back on a metered network.
        /// </summary>
        AUSGESCHALTET = Never,
        METERED = NotMetered
        #endregion
    }
}
