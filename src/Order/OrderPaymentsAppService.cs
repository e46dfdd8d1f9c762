/*
 * Exposes create, read, update, delete and paged listing of OrderPayments records through ABP's
 * CrudAppService, with the class-level policy required for every call and a separate permission
 * policy for each operation.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using QuaviNia.XTime.SportAnalyse.Order.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Order
{
    [Authorize("SportAnalyse.OrderPayments")]
    public class OrderPaymentsAppService : CrudAppService<OrderPayments, OrderPaymentsDto, Guid, PagedAndSortedResultRequestDto, OrderPaymentsCreateDto, OrderPaymentsUpdateDto>, IOrderPaymentsAppService
    {
        private readonly IOrderPaymentsRepository _repository;
        /// <summary>
        /// The base class checks these policy names: reading a single record and listing both use
        /// the base policy, while create, update and delete each need their own sub-permission.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "SportAnalyse.OrderPayments";
        protected override string GetListPolicyName { get; set; } = "SportAnalyse.OrderPayments";
        protected override string CreatePolicyName { get; set; } = "SportAnalyse.OrderPayments.Create";
        protected override string UpdatePolicyName { get; set; } = "SportAnalyse.OrderPayments.Update";
        protected override string DeletePolicyName { get; set; } = "SportAnalyse.OrderPayments.Delete";

        /// <summary>
        /// The same repository instance is passed to the base class, which performs all CRUD work,
        /// and is also kept in a field.
        /// </summary>
        public OrderPaymentsAppService(IOrderPaymentsRepository repository)
            :base(repository)
        {
            _repository = repository;
        }
    }
}
