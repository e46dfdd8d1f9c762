// Replaces Volo.Abp.AutoMapper and Volo.Abp.ObjectMapping (not served on NuGet): object mapping through AutoMapper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.ObjectMapping
{
    /// <summary>
    /// Maps one object to another.
    /// </summary>
    public interface IObjectMapper
    {
        /// <summary>
        /// A new <typeparamref name="TDestination"/> made from <paramref name="source"/>.
        /// </summary>
        TDestination Map<TSource, TDestination>(TSource source);

        /// <summary>
        /// Copies <paramref name="source"/> onto the existing <paramref name="destination"/> and returns it.
        /// </summary>
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }
}

namespace Volo.Abp.AutoMapper
{
    /// <summary>
    /// Registers the object mapper; modules add their profiles through <see cref="AbpAutoMapperOptions"/>.
    /// </summary>
    public class AbpAutoMapperModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddAutoMapperObjectMapper();
        }
    }

    /// <summary>
    /// The AutoMapper profiles the one mapper is built from.
    /// </summary>
    public class AbpAutoMapperOptions
    {
        /// <summary>
        /// Profile types, in the order they were added.
        /// </summary>
        public List<Type> Profiles { get; } = new List<Type>();

        /// <summary>
        /// Adds every AutoMapper Profile of <typeparamref name="TModule"/>'s assembly.
        /// </summary>
        public void AddMaps<TModule>(bool validate = false)
        {
            Assembly assembly = typeof(TModule).Assembly;
            foreach (Type type in assembly.GetTypes()
                .Where(t => typeof(Profile).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
            {
                if (!Profiles.Contains(type))
                {
                    Profiles.Add(type);
                }
            }
        }
    }

    /// <summary>
    /// <see cref="IObjectMapper"/> over one AutoMapper mapper, built once from the options' profiles.
    /// </summary>
    public class AutoMapperObjectMapper : IObjectMapper
    {
        private readonly Lazy<IMapper> _mapper;

        public AutoMapperObjectMapper(IOptions<AbpAutoMapperOptions> options)
        {
            _mapper = new Lazy<IMapper>(() => Build(options.Value));
        }

        public TDestination Map<TSource, TDestination>(TSource source)
        {
            return source == null ? default : _mapper.Value.Map<TSource, TDestination>(source);
        }

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
        {
            return _mapper.Value.Map(source, destination);
        }

        private static IMapper Build(AbpAutoMapperOptions options)
        {
            return new MapperConfiguration(cfg =>
            {
                foreach (Type profile in options.Profiles)
                {
                    cfg.AddProfile(profile);
                }
            }).CreateMapper();
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Registration of the AutoMapper object mapper.
    /// </summary>
    public static class AbpAutoMapperObjectMapperServiceCollectionExtensions
    {
        /// <summary>
        /// Registers <see cref="IObjectMapper"/> (one singleton mapper for all modules) once.
        /// </summary>
        public static IServiceCollection AddAutoMapperObjectMapper(this IServiceCollection services)
        {
            if (!services.Any(d => d.ServiceType == typeof(IObjectMapper)))
            {
                services.AddSingleton<IObjectMapper, Volo.Abp.AutoMapper.AutoMapperObjectMapper>();
            }

            return services;
        }

        /// <summary>
        /// Same as <see cref="AddAutoMapperObjectMapper(IServiceCollection)"/>: the context module's profiles
        /// come in through AbpAutoMapperOptions.AddMaps, and one mapper serves every context.
        /// </summary>
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
        {
            return services.AddAutoMapperObjectMapper();
        }
    }
}
