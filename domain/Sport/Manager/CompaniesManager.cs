using System;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes companies.
    /// </summary>
    public class CompaniesManager : DomainService
    {
        private readonly ISportsRepository _sportsRepository;

        /// <summary>
        /// Reads the sport of a new company.
        /// </summary>
        public CompaniesManager(ISportsRepository sportsRepository)
        {
            _sportsRepository = sportsRepository;
        }

        /// <summary>
        /// A new company of sport <paramref name="sportId"/>, which gives its ChannelId (EntityNotFoundException when there is no such sport).
        /// </summary>
        public virtual async Task<Companies> CreateAsync(Guid sportId, int type, string title, string code, string ico, string thumb,
            string synopsis, CommonStatus status, int sort, bool isCollect)
        {
            var sport = await _sportsRepository.GetAsync(sportId).ConfigureAwait(false);
            var model = new Companies(Guid.NewGuid())
            {
                SportId = sportId,
                ChannelId = sport.ChannelId
            };
            return await UpdateAsync(model, type, title, code, ico, thumb, synopsis, status, sort, isCollect).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the given members of <paramref name="model"/>.
        /// </summary>
        public virtual Task<Companies> UpdateAsync(Companies model, int type, string title, string code, string ico, string thumb,
            string synopsis, CommonStatus status, int sort, bool isCollect)
        {
            model.Type = type;
            model.Title = title;
            model.Code = code;
            model.ICO = ico;
            model.Thumb = thumb;
            model.Synopsis = synopsis;
            model.Status = status;
            model.Sort = sort;
            model.IsCollect = isCollect;
            return Task.FromResult(model);
        }
    }
}
