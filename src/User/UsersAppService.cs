/*
 * Builds the signed-in user's profile by mapping their identity record into a DTO, reading sex and
 * avatar from the record's extra properties, and attaching one VIP card summary per group whose
 * status is Normal. For each such group, it joins the user's card records with the card
 * definitions and keeps the unexpired card that ends latest. Any exception thrown along the way is
 * rethrown as a user-friendly exception logged at warning level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Security.Cryptography;
using QuaviNia.XTime.Common.Enum;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.User.App;
using QuaviNia.XTime.SportAnalyse.User.App.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SKIT.FlurlHttpClient.ByteDance.MicroApp.Models;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Identity;
using Volo.Abp.Uow;
using Volo.Abp.Users;
using QuaviNia.XTime.SportAnalyse.VipCard;

namespace QuaviNia.XTime.SportAnalyse.User;


public class UsersAppService : SportAnalyseAppService, IUsersAppService
{
    private readonly ILogger<UsersAppService> _logger;
    private readonly IdentityUserManager _identityUserManager;
    private readonly IUserVipCardsRepository _userVipCardsRepository;
    private readonly IVipCardGroupsRepository _vipCardGroupsRepository;
    private readonly IVipCardsRepository _vipCardsRepository;


    public UsersAppService(ILogger<UsersAppService> logger, IdentityUserManager identityUserManager, IUserVipCardsRepository userVipCardsRepository, IVipCardGroupsRepository vipCardGroupsRepository, IVipCardsRepository vipCardsRepository)
    {
        _logger = logger;
        _identityUserManager = identityUserManager;
        _userVipCardsRepository = userVipCardsRepository;
        _vipCardsRepository = vipCardsRepository;
        _vipCardGroupsRepository = vipCardGroupsRepository;
    }

    /// <summary>
    /// 获取当前登录用户
    /// </summary>
    [UnitOfWork]
    public async Task<UsersDto> GetCurrentUserInfoAsync()
    {
        // If no identity user is found, this empty DTO still goes on to collect VIP cards.
        var result = new UsersDto();
        try
        {
            // 获取用户信息
            var identityUser = await _identityUserManager.GetByIdAsync(CurrentUser.Id!.Value).ConfigureAwait(false);
            if (identityUser != null)
            {
                result = this.ObjectMapper.Map<IdentityUser, UsersDto>(identityUser);
                // The stored value must parse as an integer before the cast: a stored "1" becomes
                // (Sex)1, while a non-numeric value throws FormatException and ends in the catch
                // below.
                if (identityUser.ExtraProperties.ContainsKey("Sex")) result.Sex = (Sex)int.Parse(identityUser.ExtraProperties["Sex"].ToString()!);
                if (identityUser.ExtraProperties.ContainsKey("Avatar")) result.Avatar = identityUser.ExtraProperties["Avatar"].ToString();
            }
            // vip卡
            var userVipCards = await _userVipCardsRepository.GetQueryableAsync().ConfigureAwait(false);
            var vipCardsGet = await _vipCardsRepository.GetQueryableAsync().ConfigureAwait(false);
            var vipCardGroups = await _vipCardGroupsRepository.GetQueryableAsync().ConfigureAwait(false);
            var groups = await _vipCardGroupsRepository.GetListAsync(a => a.Status == SportAnalyse.Public.CommonStatus.Normal).ConfigureAwait(false);
            // When no group has Normal status, VipCards is left as the DTO already had it rather
            // than set to an empty list.
            if (groups.Any())
            {
                result.VipCards = new List<UserVipCard>();
                foreach (var groupTemp in groups)
                {
                    // One query runs per group. EndDate >= DateTime.Now keeps a card that ends
                    // exactly now, and descending order makes FirstOrDefault pick the latest
                    // expiry: with cards ending in 3 and 30 days, the 30-day card is reported.
                    var list = 
                        from userVipCard in userVipCards
                        join vipCard in vipCardsGet on userVipCard.VipCardId equals vipCard.Id
                        where userVipCard.UserId == CurrentUser.Id && userVipCard.EndDate >= DateTime.Now && vipCard.GroupId == groupTemp.Id
                        orderby userVipCard.EndDate descending
                        select new { VipCard = vipCard, UserVipCard = userVipCard };
                    var userCardTemp = list.FirstOrDefault();
                    if (userCardTemp != null)
                    {
                        result.VipCards.Add(new UserVipCard
                        {
                            ExpirationTime = userCardTemp.UserVipCard.EndDate,
                            GroupCode = groupTemp.Code,
                            GroupTitle = groupTemp.Title
                        });
                    }
                }
            }
            return result;
        }
        catch (Exception e)
        {
            // This also covers a caller with no user id, where reading Value on the null id
            // throws.
            throw new UserFriendlyException(e.Message, logLevel: LogLevel.Warning);
        }
    }
}
