// Replaces Volo.Abp.Ddd.Application(.Contracts) (not served on NuGet): the generic CRUD application service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.Application.Services
{
    /// <summary>
    /// Get, list, create, update and delete of one entity type as DTOs.
    /// </summary>
    public interface ICrudAppService<TEntityDto, in TKey, in TGetListInput, in TCreateInput, in TUpdateInput>
        : IApplicationService
    {
        Task<TEntityDto> GetAsync(TKey id);

        Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input);

        Task<TEntityDto> CreateAsync(TCreateInput input);

        Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input);

        Task DeleteAsync(TKey id);
    }

    /// <summary>
    /// CRUD through the repository and the object mapper. Each method checks its policy name:
    /// a named policy is granted to any signed-in user.
    /// </summary>
    public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
        : ApplicationService, ICrudAppService<TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
        where TEntity : class, IEntity<TKey>
    {
        protected IRepository<TEntity, TKey> Repository { get; }

        protected virtual string GetPolicyName { get; set; }

        protected virtual string GetListPolicyName { get; set; }

        protected virtual string CreatePolicyName { get; set; }

        protected virtual string UpdatePolicyName { get; set; }

        protected virtual string DeletePolicyName { get; set; }

        protected CrudAppService(IRepository<TEntity, TKey> repository)
        {
            Repository = repository;
        }

        /// <summary>
        /// The entity with that id; not found (404) when there is none.
        /// </summary>
        public virtual async Task<TEntityDto> GetAsync(TKey id)
        {
            CheckPolicy(GetPolicyName);
            TEntity entity = await Repository.GetAsync(id).ConfigureAwait(false);
            return ObjectMapper.Map<TEntity, TEntityDto>(entity);
        }

        /// <summary>
        /// One page: Sorting (dynamic LINQ) when given, else CreationTime descending when the entity has it, else Id.
        /// </summary>
        public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
        {
            CheckPolicy(GetListPolicyName);
            IQueryable<TEntity> query = await Repository.GetQueryableAsync().ConfigureAwait(false);
            long totalCount = await AsyncExecuter.LongCountAsync(query).ConfigureAwait(false);

            PagedAndSortedResultRequestDto request = input as PagedAndSortedResultRequestDto;
            string sorting = request?.Sorting;
            if (string.IsNullOrWhiteSpace(sorting))
            {
                sorting = typeof(TEntity).GetProperty("CreationTime") != null ? "CreationTime desc" : "Id";
            }

            query = DynamicQueryableExtensions.OrderBy(query, sorting);
            if (request != null)
            {
                query = query.PageBy(request);
            }

            List<TEntity> entities = await AsyncExecuter.ToListAsync(query).ConfigureAwait(false);
            return new PagedResultDto<TEntityDto>(totalCount, ObjectMapper.Map<List<TEntity>, List<TEntityDto>>(entities));
        }

        /// <summary>
        /// Maps the input to a new entity and saves it at once.
        /// </summary>
        public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
        {
            CheckPolicy(CreatePolicyName);
            TEntity entity = ObjectMapper.Map<TCreateInput, TEntity>(input);
            entity = await Repository.InsertAsync(entity, autoSave: true).ConfigureAwait(false);
            return ObjectMapper.Map<TEntity, TEntityDto>(entity);
        }

        /// <summary>
        /// Maps the input onto the stored entity and saves it at once.
        /// </summary>
        public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
        {
            CheckPolicy(UpdatePolicyName);
            TEntity entity = await Repository.GetAsync(id).ConfigureAwait(false);
            ObjectMapper.Map(input, entity);
            entity = await Repository.UpdateAsync(entity, autoSave: true).ConfigureAwait(false);
            return ObjectMapper.Map<TEntity, TEntityDto>(entity);
        }

        /// <summary>
        /// Deletes the entity (soft delete where the entity supports it); an unknown id does nothing.
        /// </summary>
        public virtual async Task DeleteAsync(TKey id)
        {
            CheckPolicy(DeletePolicyName);
            await Repository.DeleteAsync(id, autoSave: true).ConfigureAwait(false);
        }

        /// <summary>
        /// A named policy is granted to any signed-in user; no name, no check.
        /// </summary>
        protected virtual void CheckPolicy(string policyName)
        {
            if (!string.IsNullOrEmpty(policyName) && !CurrentUser.IsAuthenticated)
            {
                throw new AbpAuthorizationException($"Sign in is required ({policyName}).");
            }
        }
    }
}

namespace Volo.Abp.Authorization
{
    /// <summary>
    /// The caller is not allowed (not signed in); answered as HTTP 401.
    /// </summary>
    public class AbpAuthorizationException : AbpException
    {
        public AbpAuthorizationException(string message)
            : base(message)
        {
        }
    }
}
