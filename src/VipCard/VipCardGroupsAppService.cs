/*
 * Receives the VIP card groups repository through its constructor and keeps it in a field; the
 * class body defines no methods that use it.
 */
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    public class VipCardGroupsAppService : SportAnalyseAppService, IVipCardGroupsAppService
    {
        private readonly IVipCardGroupsRepository _repository;

        public VipCardGroupsAppService(IVipCardGroupsRepository repository)
        {
            _repository = repository;
        }
    }
}
