// Replaces Volo.Abp.EntityFrameworkCore's AddAbpDbContext (not served on NuGet).
using System;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Registration of the host's DbContext.
    /// </summary>
    public static class AbpDbContextServiceCollectionExtensions
    {
        /// <summary>
        /// AddDbContext, plus the context as <see cref="DbContext"/> (the unit of work uses it), plus a default
        /// IRepository&lt;TEntity, TKey&gt; (EfCoreRepository) for every DbSet property whose entity has none yet.
        /// </summary>
        public static IServiceCollection AddAbpDbContext<TDbContext>(this IServiceCollection services, Action<DbContextOptionsBuilder> optionsAction)
            where TDbContext : DbContext
        {
            services.AddDbContext<TDbContext>(optionsAction);
            services.TryAddScoped<DbContext>(provider => provider.GetRequiredService<TDbContext>());

            foreach (PropertyInfo property in typeof(TDbContext).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
            {
                Type entityType = property.PropertyType.GetGenericArguments()[0];
                Type entityInterface = entityType.GetInterfaces()
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEntity<>));
                if (entityInterface == null)
                {
                    continue;
                }

                Type keyType = entityInterface.GetGenericArguments()[0];
                services.TryAddTransient(
                    typeof(IRepository<,>).MakeGenericType(entityType, keyType),
                    typeof(EfCoreRepository<,,>).MakeGenericType(typeof(TDbContext), entityType, keyType));
            }

            return services;
        }
    }
}
