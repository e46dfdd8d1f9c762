using System;
using QuaviNia.XTime.SportAnalyse.Order.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.Order
{
    /// <summary>
    /// Staff-facing orders service.
    /// </summary>
    public interface IOrdersAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing orders service.
    /// </summary>
    public interface IOrdersAppService : IApplicationService
    {
    }

    /// <summary>
    /// CRUD service of order payments.
    /// </summary>
    public interface IOrderPaymentsAppService : ICrudAppService<OrderPaymentsDto, Guid, PagedAndSortedResultRequestDto, OrderPaymentsCreateDto, OrderPaymentsUpdateDto>
    {
    }
}
