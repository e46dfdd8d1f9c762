// Replaces Volo.Abp.EntityFrameworkCore (not served on NuGet): the DbContext base with audit, soft delete and tenant filters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Volo.Abp.Data;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Volo.Abp.EntityFrameworkCore
{
    /// <summary>
    /// Base of the host's DbContext. On save: added rows get CreationTime (DateTime.Now), CreatorId (current user)
    /// and TenantId (current tenant) when unset; deleted ISoftDelete rows become IsDeleted = true.
    /// Queries skip soft-deleted rows and other tenants' rows unless IDataFilter.Disable is in force.
    /// The services come from the options' application service provider (AddDbContext sets it).
    /// </summary>
    public abstract class AbpDbContext<TDbContext> : DbContext
        where TDbContext : DbContext
    {
        private static readonly MethodInfo ConfigureFiltersMethod = typeof(AbpDbContext<TDbContext>)
            .GetMethod(nameof(ConfigureFilters), BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly IServiceProvider _serviceProvider;
        private ICurrentUser _currentUser;
        private ICurrentTenant _currentTenant;
        private IDataFilter _dataFilter;

        protected AbpDbContext(DbContextOptions<TDbContext> options)
            : base(options)
        {
            _serviceProvider = options.FindExtension<CoreOptionsExtension>()?.ApplicationServiceProvider;
        }

        protected ICurrentUser CurrentUser => _currentUser ??= _serviceProvider?.GetService<ICurrentUser>();

        protected ICurrentTenant CurrentTenant => _currentTenant ??= _serviceProvider?.GetService<ICurrentTenant>();

        protected IDataFilter DataFilter => _dataFilter ??= _serviceProvider?.GetService<IDataFilter>();

        /// <summary>
        /// Read by the query filters each time a query runs.
        /// </summary>
        protected bool IsSoftDeleteFilterEnabled => DataFilter?.IsEnabled<ISoftDelete>() ?? true;

        protected bool IsMultiTenantFilterEnabled => DataFilter?.IsEnabled<IMultiTenant>() ?? true;

        protected Guid? CurrentTenantId => CurrentTenant?.Id;

        /// <summary>
        /// Call it at the end of the derived OnModelCreating: it adds the soft-delete/tenant query filter to every
        /// root entity type in the model, and maps Dictionary&lt;string, object&gt; ExtraProperties to JSON text.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            foreach (IMutableEntityType entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                if (entityType.BaseType != null || entityType.IsOwned() || entityType.HasSharedClrType)
                {
                    continue;
                }

                PropertyInfo extraProperties = entityType.ClrType.GetProperty("ExtraProperties");
                if (extraProperties?.PropertyType == typeof(Dictionary<string, object>))
                {
                    modelBuilder.Entity(entityType.ClrType)
                        .Property(typeof(Dictionary<string, object>), extraProperties.Name)
                        .HasConversion(ExtraPropertiesConverter, ExtraPropertiesComparer);
                }

                ConfigureFiltersMethod.MakeGenericMethod(entityType.ClrType).Invoke(this, new object[] { modelBuilder });
            }
        }

        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            ApplyAbpConcepts();
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            ApplyAbpConcepts();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        /// <summary>
        /// Dictionary&lt;string, object&gt; stored as JSON text.
        /// </summary>
        public static readonly ValueConverter<Dictionary<string, object>, string> ExtraPropertiesConverter =
            new ValueConverter<Dictionary<string, object>, string>(d => SerializeExtraProperties(d), s => DeserializeExtraProperties(s));

        private static readonly ValueComparer<Dictionary<string, object>> ExtraPropertiesComparer =
            new ValueComparer<Dictionary<string, object>>(
                (a, b) => SerializeExtraProperties(a) == SerializeExtraProperties(b),
                d => SerializeExtraProperties(d).GetHashCode(),
                d => DeserializeExtraProperties(SerializeExtraProperties(d)));

        private static string SerializeExtraProperties(Dictionary<string, object> value)
        {
            return JsonConvert.SerializeObject(value ?? new Dictionary<string, object>());
        }

        private static Dictionary<string, object> DeserializeExtraProperties(string value)
        {
            return string.IsNullOrWhiteSpace(value)
                ? new Dictionary<string, object>()
                : JsonConvert.DeserializeObject<Dictionary<string, object>>(value) ?? new Dictionary<string, object>();
        }

        private void ConfigureFilters<TEntity>(ModelBuilder modelBuilder)
            where TEntity : class
        {
            bool softDelete = typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity));
            bool multiTenant = typeof(IMultiTenant).IsAssignableFrom(typeof(TEntity));
            Expression<Func<TEntity, bool>> filter = null;
            if (softDelete && multiTenant)
            {
                filter = e => (!IsSoftDeleteFilterEnabled || !EF.Property<bool>(e, "IsDeleted"))
                    && (!IsMultiTenantFilterEnabled || EF.Property<Guid?>(e, "TenantId") == CurrentTenantId);
            }
            else if (softDelete)
            {
                filter = e => !IsSoftDeleteFilterEnabled || !EF.Property<bool>(e, "IsDeleted");
            }
            else if (multiTenant)
            {
                filter = e => !IsMultiTenantFilterEnabled || EF.Property<Guid?>(e, "TenantId") == CurrentTenantId;
            }

            if (filter != null)
            {
                modelBuilder.Entity<TEntity>().HasQueryFilter(filter);
            }
        }

        private void ApplyAbpConcepts()
        {
            ChangeTracker.DetectChanges();
            // Only added and deleted rows are handled in this stub. Modified rows get no
            // LastModificationTime or LastModifierId, no ConcurrencyStamp is set, and no entity or
            // domain events are published. ABP's AbpDbContext does all of these on save.
            foreach (EntityEntry entry in ChangeTracker.Entries().ToList())
            {
                if (entry.State == EntityState.Added)
                {
                    SetIfUnset(entry, "CreationTime", () => DateTime.Now);
                    SetIfUnset(entry, "CreatorId", () => CurrentUser?.Id);
                    if (entry.Entity is IMultiTenant)
                    {
                        SetIfUnset(entry, "TenantId", () => CurrentTenant?.Id);
                    }
                }
                else if (entry.State == EntityState.Deleted && entry.Entity is ISoftDelete)
                {
                    // Only IsDeleted changes here; ABP also sets DeletionTime and DeleterId on
                    // entities that have them.
                    entry.State = EntityState.Modified;
                    entry.Property("IsDeleted").CurrentValue = true;
                }
            }
        }

        private static void SetIfUnset(EntityEntry entry, string name, Func<object> value)
        {
            IProperty property = entry.Metadata.FindProperty(name);
            if (property == null)
            {
                return;
            }

            PropertyEntry propertyEntry = entry.Property(name);
            object current = propertyEntry.CurrentValue;
            if (current == null || (property.ClrType == typeof(DateTime) && (DateTime)current == default))
            {
                object newValue = value();
                if (newValue != null)
                {
                    propertyEntry.CurrentValue = newValue;
                }
            }
        }
    }
}
