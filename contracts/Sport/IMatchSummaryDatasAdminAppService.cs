using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// Scores a section config against match data: the odds window of a match, the prediction over it
    /// (RangQiu = handicap, ShengPingFu = win/draw/lose, JinQiu = goals) and its evaluation against the result.
    /// </summary>
    public interface IMatchSummaryDatasAdminAppService : IApplicationService
    {
        /// <summary>
        /// Deal time, window start and window end for a match starting at <paramref name="startTime"/>, in that
        /// order; empty for an unknown deal time type.
        /// </summary>
        List<DateTime> MatchDataSummaryDealDateTimes(SectionConfigsConfig config, DateTime startTime);

        /// <summary>
        /// Football handicap prediction from the odds rows (JSON string lists) within [start, end].
        /// </summary>
        Task<PlayType5DataDto> LinChangRangQiuResult(MatchesDto match, List<List<string>> datas, DateTime start, DateTime end);

        /// <summary>
        /// Evaluates a serialized handicap prediction (may be "null") against the match; null when it cannot.
        /// </summary>
        Task<PlayType5DataDto> LinChangRangQiuResultDataDeal(MatchesDto match, string resultJson);

        Task<PlayType5DataDto> LinChangShengPingFuResult(MatchesDto match, List<List<string>> datas, DateTime start, DateTime end);

        /// <summary>
        /// Evaluates a serialized win/draw/lose prediction; used for basketball too.
        /// </summary>
        Task<PlayType5DataDto> LinChangShengPingFuResultDataDeal(MatchesDto match, string resultJson);

        Task<PlayType5DataDto> LinChangJinQiuResult(MatchesDto match, List<List<string>> datas, DateTime start, DateTime end);

        Task<PlayType5DataDto> LinChangJinQiuResultDataDeal(MatchesDto match, string resultJson);

        Task<PlayType5DataDto> BasketballLinChangRangQiuResult(MatchesDto match, List<List<string>> datas, DateTime start, DateTime end);

        Task<PlayType5DataDto> BasketballLinChangRangQiuResultDataDeal(MatchesDto match, string resultJson);

        Task<PlayType5DataDto> BasketballLinChangShengPingFuResult(MatchesDto match, List<List<string>> datas, DateTime start, DateTime end);

        Task<PlayType5DataDto> BasketballLinChangJinQiuResult(MatchesDto match, List<List<string>> datas, DateTime start, DateTime end);

        Task<PlayType5DataDto> BasketballLinChangJinQiuResultDataDeal(MatchesDto match, string resultJson);
    }
}
