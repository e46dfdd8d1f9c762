/*
 * Creates or updates the event record for one match and event type, for administrators.
 * UpdateAsync looks the record up by match id and input Type. If none exists, MatchEventsManager
 * builds one for the current tenant and the repository inserts it. Otherwise the manager applies
 * the new Data to the found record and the repository saves it. In each branch the manager call
 * comes before the repository call. The Authorize attribute requires an authenticated caller.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 管理员：比赛对应事件表
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class MatchEventsAdminAppService : SportAnalyseAppService, IMatchEventsAdminAppService
    {
        private readonly IMatchEventsRepository _matchEventsRepository;
        private readonly MatchEventsManager _matchEventsManager;

        public MatchEventsAdminAppService(IMatchEventsRepository matchEventsRepository, MatchEventsManager matchEventsManager)
        {
            _matchEventsRepository = matchEventsRepository;
            _matchEventsManager = matchEventsManager;
        }

        public virtual async Task UpdateAsync(Guid matchId, MatchEventsUpdateDto input)
        {
            // Input is checked before matchId, so a call with both invalid reports only Input.
            if (input == null) throw new QuaviNia.XTime.Site.Exceptions.ParameterValueErrorException("Input");
            if (matchId == Guid.Empty) throw new QuaviNia.XTime.Site.Exceptions.ParameterValueErrorException(nameof(matchId));

            // Match id and Type together act as the lookup key; if several rows match, only the
            // first one returned is changed.
            var data = await _matchEventsRepository.FirstOrDefaultAsync(x => x.MatchId == matchId && x.Type == input.Type).ConfigureAwait(false);

            if (data == null)
            {
                data = await _matchEventsManager.CreateAsync(CurrentTenant.Id, matchId, input.Type, input.Data).ConfigureAwait(false);

                data = await _matchEventsRepository.InsertAsync(data).ConfigureAwait(false);
            }
            else
            {
                data = await _matchEventsManager.UpdateAsync(data, input.Data).ConfigureAwait(false);

                // Passing true asks the ABP repository to save changes immediately rather than at
                // the end of the unit of work.
                data = await _matchEventsRepository.UpdateAsync(data, true).ConfigureAwait(false);
            }
        }
    }
}
