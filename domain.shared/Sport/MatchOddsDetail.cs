namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// One company's odds of a match (element of Matches.OddsDetails, AsianOddsDetails and BigSmallOddsDetails).
    /// </summary>
    public class MatchOddsDetail
    {
        /// <summary>
        /// The odds company; 0 is the one shown to members.
        /// </summary>
        public int CompanyId { get; set; }
    }
}
