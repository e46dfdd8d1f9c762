using System;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes source sites.
    /// </summary>
    public class SourceSitesManager : DomainService
    {
        /// <summary>
        /// A new source site of channel <paramref name="channelId"/>; <paramref name="config"/> is JSON.
        /// </summary>
        public virtual Task<SourceSites> CreateAsync(Guid channelId, string title, string code, string synopsis, string config,
            CommonStatus status, int sort)
        {
            return UpdateAsync(new SourceSites(Guid.NewGuid()) { ChannelId = channelId }, title, code, synopsis, config, status, sort);
        }

        /// <summary>
        /// Sets the given members of <paramref name="model"/>.
        /// </summary>
        public virtual Task<SourceSites> UpdateAsync(SourceSites model, string title, string code, string synopsis, string config,
            CommonStatus status, int sort)
        {
            model.Title = title;
            model.Code = code;
            model.Synopsis = synopsis;
            model.Config = config;
            model.Status = status;
            model.Sort = sort;
            return Task.FromResult(model);
        }
    }
}
