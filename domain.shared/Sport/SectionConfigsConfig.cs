using QuaviNia.XTime.SportAnalyse.Enum;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The times of a section config (stored as JSON in SectionConfigs.Config).
    /// </summary>
    public class SectionConfigsConfig
    {
        /// <summary>
        /// When the summary is dealt.
        /// </summary>
        public SectionConfigsConfigTime DealTime { get; set; }

        /// <summary>
        /// Start of the data window.
        /// </summary>
        public SectionConfigsConfigTime StartTime { get; set; }

        /// <summary>
        /// End of the data window.
        /// </summary>
        public SectionConfigsConfigTime EndTime { get; set; }
    }

    /// <summary>
    /// One config time: minutes before the match or a daily time, per <see cref="Type"/>.
    /// </summary>
    public class SectionConfigsConfigTime
    {
        /// <summary>
        /// How <see cref="Value"/> is read.
        /// </summary>
        public SectionConfigTimeType Type { get; set; }

        /// <summary>
        /// Minutes, or "HH:mm:ss".
        /// </summary>
        public string Value { get; set; }
    }
}
