/*
 * Returns one page of a user's VIP cards, joining each user card with its card and that card's
 * group, optionally filtered by status. Results list unexpired cards first, then cards in the
 * requested group, then higher Sort values. They are projected straight into
 * UserVipCardsPageResponseDto inside the query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Localization;
using QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Uow;

namespace QuaviNia.XTime.SportAnalyse.VipCard;

public class UserVipCardsAppService : SportAnalyseAppService, IUserVipCardsAppService
{
    private readonly IUserVipCardsRepository _userVipCardsRepository;
    private readonly IVipCardsRepository _vipCardsRepository;
    private readonly IVipCardGroupsRepository _vipCardGroupsRepository;

    public UserVipCardsAppService(IUserVipCardsRepository userVipCardsRepository, IVipCardsRepository vipCardsRepository, IVipCardGroupsRepository vipCardGroupsRepository)
    {
        _userVipCardsRepository = userVipCardsRepository;
        _vipCardsRepository = vipCardsRepository;
        _vipCardGroupsRepository = vipCardGroupsRepository;
    }

    public virtual async Task<Volo.Abp.Application.Dtos.PagedResultDto<UserVipCardsPageResponseDto>> GetPageAsync(UserVipCardsPageRequestDto input)
    {
        // The joins are inner joins, so a user card whose card or group record is missing is left
        // out of both the total and the page.
        var query = from userVipCard in await _userVipCardsRepository.GetQueryableAsync()
                    join vipCard in await _vipCardsRepository.GetQueryableAsync() on userVipCard.VipCardId equals vipCard.Id
                    join vipCardGroup in await _vipCardGroupsRepository.GetQueryableAsync() on vipCard.GroupId equals vipCardGroup.Id
                    where userVipCard.UserId == input.UserId
                    select new { vipCard, userVipCard, vipCardGroup };

        // A null Status lists cards in every status; otherwise only cards with that status are
        // kept. Either branch replaces the query built above.
        if (input.Status != null)
        {
            query = from userVipCard in await _userVipCardsRepository.GetQueryableAsync()
                    join vipCard in await _vipCardsRepository.GetQueryableAsync() on userVipCard.VipCardId equals vipCard.Id
                    join vipCardGroup in await _vipCardGroupsRepository.GetQueryableAsync() on vipCard.GroupId equals vipCardGroup.Id
                    where userVipCard.Status == input.Status && userVipCard.UserId == input.UserId
                    select new { vipCard, userVipCard, vipCardGroup };
        }
        else
        {
            query = from userVipCard in await _userVipCardsRepository.GetQueryableAsync()
                    join vipCard in await _vipCardsRepository.GetQueryableAsync() on userVipCard.VipCardId equals vipCard.Id
                    join vipCardGroup in await _vipCardGroupsRepository.GetQueryableAsync() on vipCard.GroupId equals vipCardGroup.Id
                    where userVipCard.UserId == input.UserId
                    select new { vipCard, userVipCard, vipCardGroup };
        }

        // The total is taken from the filtered join before Skip and Take, so it counts all
        // matching cards, not just this page.
        var count = query.LongCount();

        // 首先，计算每个会员卡的优先级
        var kind = from vipCard in await _vipCardsRepository.GetQueryableAsync() where vipCard.GroupId == input.VipGroupId select vipCard;

        // The kind subquery selects the cards of input.VipGroupId and is tested for each row. If
        // the group has no cards, every row gets 1 and Sort decides. Example: A is active in the
        // group with Sort 5, B is active outside it with Sort 9, and C is expired in the group
        // with Sort 10; they come out A, B, C.
        var queryFinal = (from c in query select c).OrderBy(x => x.userVipCard.Status == UserVipCardStatus.Expired ? 1 : 0) // 首先按 Status 排序，生效中的优先
             .ThenBy(x => kind.Contains(x.vipCard) ? 0 : 1) // 其次按VIP等级排序，配置的套餐会员优先
             .ThenByDescending(x => x.vipCard.Sort) // 其次按卡片序号排序，大的优先
             .Select(x => new UserVipCardsPageResponseDto { StartTime = x.userVipCard.StartTime, EndTime = x.userVipCard.EndDate, Id = x.userVipCard.Id, IsAutoRenew = x.userVipCard.IsAutoRenew, MatchCount = x.userVipCard.MatchCount, RenewPeriod = x.userVipCard.RenewPeriod, RenewPrice = x.userVipCard.RenewPrice, Status = x.userVipCard.Status, UserId = x.userVipCard.UserId, VipId = x.userVipCard.VipCardId, VipNumber = x.userVipCard.VipNumber, TenpayContractCode = x.userVipCard.TenpayContractCode, TenpayContractId = x.userVipCard.TenpayContractId })
             .Skip(input.SkipCount)
             .Take(input.MaxResultCount)
             .ToList();

        // Passes the already built DTOs through the self-map declared in the application profile.
        var dtos = ObjectMapper.Map<List<UserVipCardsPageResponseDto>, List<UserVipCardsPageResponseDto>>(queryFinal);
        var result = new PagedResultDto<UserVipCardsPageResponseDto>(count, dtos);
        return result;
    }
}
