/*
 * Turns a section's raw counts of right and total tries per play type into a new
 * SectionProbabilityStatistics row, deriving each rate with Rate. The row gets a fresh random Guid
 * and is returned unsaved in a finished task. TotalCount is stored as given and takes no part in
 * any rate.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds section hit statistics.
    /// </summary>
    public class SectionProbabilityStatisticsManager : DomainService
    {
        /// <summary>
        /// New statistics of the section; each probability is hits / tries (0 to 1, 0 when there were no tries),
        /// play type 3 giving WinOrLoseScoreProbability.
        /// </summary>
        public virtual Task<SectionProbabilityStatistics> CreateAsync(Guid sectionId, int totalCount,
            int playType1RightCount, int playType1Count, int playType2RightCount, int playType2Count,
            int playType3RightCount, int playType3Count)
        {
            return Task.FromResult(new SectionProbabilityStatistics(Guid.NewGuid())
            {
                SectionId = sectionId,
                TotalCount = totalCount,
                PlayType1RightCount = playType1RightCount,
                PlayType1Count = playType1Count,
                PlayType2RightCount = playType2RightCount,
                PlayType2Count = playType2Count,
                PlayType3RightCount = playType3RightCount,
                PlayType3Count = playType3Count,
                PlayType1Probability = Rate(playType1RightCount, playType1Count),
                PlayType2Probability = Rate(playType2RightCount, playType2Count),
                WinOrLoseScoreProbability = Rate(playType3RightCount, playType3Count)
            });
        }

        /// <summary>
        /// The decimal cast keeps the fraction: 3 right of 4 gives 0.75, where int division would
        /// give 0. A count of 0 gives 0 instead of DivideByZeroException, and nothing caps the
        /// result, so a right count above count yields more than 1.
        /// </summary>
        private static decimal Rate(int right, int count)
        {
            return count == 0 ? 0 : (decimal)right / count;
        }
    }
}
