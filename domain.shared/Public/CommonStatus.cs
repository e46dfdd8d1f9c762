namespace QuaviNia.XTime.SportAnalyse.Public
{
    /// <summary>
    /// Whether a row is in use.
    /// </summary>
    public enum CommonStatus
    {
        /// <summary>
        /// Disabled.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// In use.
        /// </summary>
        Normal = 1
    }
}
