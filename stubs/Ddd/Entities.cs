// Replaces Volo.Abp.Ddd.Domain (not served on NuGet): the entity bases and the not-found exception.
using System;

namespace Volo.Abp.Domain.Entities
{
    /// <summary>
    /// An entity with a key.
    /// </summary>
    public interface IEntity<TKey>
    {
        TKey Id { get; }
    }

    /// <summary>
    /// Base of every entity.
    /// </summary>
    public abstract class Entity<TKey> : IEntity<TKey>
    {
        public virtual TKey Id { get; protected set; }

        protected Entity()
        {
        }

        protected Entity(TKey id)
        {
            Id = id;
        }
    }

    /// <summary>
    /// Base of every aggregate root.
    /// </summary>
    public abstract class AggregateRoot<TKey> : Entity<TKey>
    {
        protected AggregateRoot()
        {
        }

        protected AggregateRoot(TKey id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// Thrown when a wanted entity is not there; answered as HTTP 404.
    /// </summary>
    public class EntityNotFoundException : AbpException
    {
        public EntityNotFoundException(string message)
            : base(message)
        {
        }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    /// <summary>
    /// An aggregate root with creation audit and soft delete; the DbContext sets CreationTime and CreatorId on insert.
    /// </summary>
    public abstract class FullAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, ISoftDelete
    {
        public virtual DateTime CreationTime { get; set; }

        public virtual Guid? CreatorId { get; set; }

        public virtual bool IsDeleted { get; set; }

        protected FullAuditedAggregateRoot()
        {
        }

        protected FullAuditedAggregateRoot(TKey id)
            : base(id)
        {
        }
    }
}

namespace Volo.Abp.MultiTenancy
{
    /// <summary>
    /// An entity that belongs to a tenant (null: the host).
    /// </summary>
    public interface IMultiTenant
    {
        Guid? TenantId { get; }
    }
}
