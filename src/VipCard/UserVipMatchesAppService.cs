/*
 * Exposes create, read, update, delete and list operations for UserVipMatches through ABP's
 * CrudAppService. The repository is passed to the base class, and each operation is guarded by a
 * permission name.
 */
using System;
using QuaviNia.XTime.SportAnalyse.VipCard.Dtos;
using QuaviNia.XTime.SportAnalyse.Localization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Entities;
using Microsoft.Extensions.Logging;
using Volo.Abp;
using QuaviNia.XTime.SportAnalyse.Enum;

namespace QuaviNia.XTime.SportAnalyse.VipCard;

public class UserVipMatchesAppService : CrudAppService<UserVipMatches,
        UserVipMatchesDto,
        Guid,
        PagedAndSortedResultRequestDto,
        UserVipMatchesCreateDto,
        UserVipMatchesUpdateDto>, IUserVipMatchesAppService
{
    private readonly IUserVipMatchesRepository _repository;

    public UserVipMatchesAppService(IUserVipMatchesRepository repository)
        : base(repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// These names are checked before the matching base method runs. Get and GetList share the base
    /// permission, while Create, Update and Delete each need their own child permission.
    /// </summary>
    protected override String GetPolicyName { get; set; } = "SportAnalyse.UserVipMatches";
    protected override String GetListPolicyName { get; set; } = "SportAnalyse.UserVipMatches";
    protected override String CreatePolicyName { get; set; } = "SportAnalyse.UserVipMatches.Create";
    protected override String UpdatePolicyName { get; set; } = "SportAnalyse.UserVipMatches.Update";
    protected override String DeletePolicyName { get; set; } = "SportAnalyse.UserVipMatches.Delete";
}
