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
        LastValue = NotMetered
        #endregion
    }
}
