/*
 * Returns every stored event record of one match. SelectAsync first rejects an empty match id. It
 * then loads all rows with that MatchId in a single repository call. Each row is mapped to a DTO
 * that keeps its Type and turns its stored Data text into a list of lists of objects.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;
using QuaviNia.XTime.SportAnalyse.Sport.Public.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 公开：比赛事件表
    /// </summary>
    public class MatchEventsPublicAppService : SportAnalyseAppService, IMatchEventsPublicAppService
    {
        private readonly IMatchEventsRepository _matchEventsRepository;
        private readonly MatchEventsManager _matchEventsManager;

        public MatchEventsPublicAppService(IMatchEventsRepository matchEventsRepository, MatchEventsManager matchEventsManager)
        {
            _matchEventsRepository = matchEventsRepository;
            _matchEventsManager = matchEventsManager;
        }

        public virtual async Task<List<MatchEventsDto>> SelectAsync(Guid matchId)
        {
            if (matchId == Guid.Empty) throw new QuaviNia.XTime.Site.Exceptions.ParameterValueErrorException(nameof(matchId));

            // A match with no events yields an empty list, not an error.
            var datas = await _matchEventsRepository.GetListAsync(x => x.MatchId == matchId).ConfigureAwait(false);

            // The conversion runs in memory after loading, once per row, so the result has one DTO
            // per stored record in repository order.
            var result = datas.Select(x => new MatchEventsDto
            {
                Type = x.Type,
                Data = JsonHelper.Deserialize<List<List<object>>>(x.Data)
            }).ToList();

            return result;
        }
    }
}
