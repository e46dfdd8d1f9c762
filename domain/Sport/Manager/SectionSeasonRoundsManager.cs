using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes season rounds.
    /// </summary>
    public class SectionSeasonRoundsManager : DomainService
    {
        /// <summary>
        /// A new round of season <paramref name="seasonId"/>.
        /// </summary>
        public virtual Task<SectionSeasonRounds> CreateAsync(Guid seasonId, Guid? subSectionId, string title, string code, int sort)
        {
            return UpdateAsync(new SectionSeasonRounds(Guid.NewGuid()) { SeasonId = seasonId }, subSectionId, title, code, sort);
        }

        /// <summary>
        /// Sets the given members of <paramref name="model"/>.
        /// </summary>
        public virtual Task<SectionSeasonRounds> UpdateAsync(SectionSeasonRounds model, Guid? subSectionId, string title, string code, int sort)
        {
            model.SubSectionId = subSectionId;
            model.Title = title;
            model.Code = code;
            model.Sort = sort;
            return Task.FromResult(model);
        }
    }
}
