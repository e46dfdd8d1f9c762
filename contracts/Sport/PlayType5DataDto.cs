using System.Collections.Generic;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A play type prediction over a match's odds rows and, once evaluated, whether and at which star level it hit.
    /// </summary>
    public class PlayType5DataDto
    {
        /// <summary>
        /// The prediction rows; the third-last entry of a row is the value and the last its star level (0 and -1 when
        /// hidden from the user).
        /// </summary>
        public List<List<decimal>> D { get; set; } = new List<List<decimal>>();

        /// <summary>
        /// Whether the match has a result to evaluate against.
        /// </summary>
        public bool HaveResult { get; set; }

        public bool IsRight { get; set; }

        public bool IsZeroStar { get; set; }

        public bool IsOneStar { get; set; }

        public bool IsTwoStar { get; set; }

        public bool IsThreeStar { get; set; }

        public bool IsFourStar { get; set; }

        public bool IsFiveStar { get; set; }

        public bool IsZeroStarRight { get; set; }

        public bool IsOneStarRight { get; set; }

        public bool IsTwoStarRight { get; set; }

        public bool IsThreeStarRight { get; set; }

        public bool IsFourStarRight { get; set; }

        public bool IsFiveStarRight { get; set; }
    }
}
