/*
 * Builds the public list of one channel's active VIP card groups, each holding its active cards.
 * GetListAsync checks the channel id, loads groups and cards with Normal status from two
 * repositories, and maps the groups to response objects sorted by Sort, highest first. Each
 * group's cards are sorted the same way. Every exception raised inside, including its own checks,
 * reaches the caller as a UserFriendlyException that keeps only the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.SportAnalyse.VipCard.Public.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard;

public class VipCardsPublicAppService : SportAnalyseAppService, IVipCardsPublicAppService
{
    private readonly IVipCardsRepository _vipCardsRepository;
    private readonly IVipCardGroupsRepository _vipCardGroupsRepository;

    public VipCardsPublicAppService(IVipCardsRepository vipCardsRepository, IVipCardGroupsRepository vipCardGroupsRepository)
    {
        _vipCardsRepository = vipCardsRepository;
        _vipCardGroupsRepository = vipCardGroupsRepository;
    }

    /// <summary>
    /// 获取VIP卡列表
    /// </summary>
    /// <exception cref="Site.Exceptions.ParameterValueErrorException"></exception>
    /// <exception cref="Site.Exceptions.DataNotExistsErrorException"></exception>
    public virtual async Task<List<VipCardListResponseDto>> GetListAsync(Guid channelId)
    {

        var response = new List<VipCardListResponseDto>();

        PagedAndSortedResultRequestDto requestDto = new PagedAndSortedResultRequestDto();
        try
        {
            if (channelId == Guid.Empty)
            {
                throw new Site.Exceptions.ParameterValueErrorException(nameof(channelId));
            }

            var groups = await _vipCardGroupsRepository.GetListAsync(x => x.ChannelId == channelId && x.Status == SportAnalyse.Public.CommonStatus.Normal);
            // The method fails when no group is active. Without this check it would return an
            // empty list.
            if (!groups.Any()) { throw new Site.Exceptions.DataNotExistsErrorException(nameof(VipCardGroups)); }
            groups = groups.OrderByDescending(x => x.Sort).ToList();

            var cards = await _vipCardsRepository.GetListAsync(x => x.ChannelId == channelId && x.Status == SportAnalyse.Public.CommonStatus.Normal);
            // This check also fails the whole call when groups exist but none has an active card.
            if (!cards.Any()) { throw new Site.Exceptions.DataNotExistsErrorException(nameof(VipCards)); }

            // The mapped list keeps the descending Sort order set above.
            response = ObjectMapper.Map<List<VipCardGroups>, List<VipCardListResponseDto>>(groups);
            response.ForEach(x =>
            {
                // A group with no matching card gets an empty Cards list. Cards whose GroupId
                // matches no active group are dropped.
                var list = cards.Where(s => s.GroupId == x.Id).OrderByDescending(s => s.Sort).ToList();
                x.Cards = ObjectMapper.Map<List<VipCards>, List<VipCardListResponseDtoVipCards>>(list);
            });
        }
        catch (Exception ex)
        {
            // The original exception type and stack trace are replaced here, so callers cannot
            // tell a bad id from missing data except by the message.
            throw new Volo.Abp.UserFriendlyException(ex.Message);
        }

        return response;
    }
}
