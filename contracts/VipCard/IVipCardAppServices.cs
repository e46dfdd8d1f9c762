using System;
using QuaviNia.XTime.SportAnalyse.VipCard.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// Public list of membership cards by channel.
    /// </summary>
    public interface IVipCardsPublicAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing card groups service.
    /// </summary>
    public interface IVipCardGroupsAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing card groups service.
    /// </summary>
    public interface IVipCardGroupsAppService : IApplicationService
    {
    }

    /// <summary>
    /// The cards a user holds.
    /// </summary>
    public interface IUserVipCardsAppService : IApplicationService
    {
    }

    /// <summary>
    /// CRUD service of the single matches users bought.
    /// </summary>
    public interface IUserVipMatchesAppService : ICrudAppService<UserVipMatchesDto, Guid, PagedAndSortedResultRequestDto, UserVipMatchesCreateDto, UserVipMatchesUpdateDto>
    {
    }

    /// <summary>
    /// Public mystery codes service.
    /// </summary>
    public interface IMysteryCodesPublicAppService : IApplicationService
    {
    }
}
