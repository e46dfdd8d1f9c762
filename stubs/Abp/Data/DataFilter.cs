// Replaces Volo.Abp.Data's data filter (not served on NuGet): switches the soft-delete and tenant query filters.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Volo.Abp.Data
{
    /// <summary>
    /// Turns a query filter (ISoftDelete, IMultiTenant) off for a while; filters are on by default.
    /// </summary>
    public interface IDataFilter
    {
        /// <summary>
        /// Turns the <typeparamref name="TFilter"/> filter off until the result is disposed.
        /// </summary>
        IDisposable Disable<TFilter>()
            where TFilter : class;

        bool IsEnabled<TFilter>()
            where TFilter : class;
    }

    /// <summary>
    /// Keeps the switches in the async flow.
    /// </summary>
    public class DataFilter : IDataFilter
    {
        private readonly ConcurrentDictionary<Type, AsyncLocal<bool>> _disabled = new ConcurrentDictionary<Type, AsyncLocal<bool>>();

        public IDisposable Disable<TFilter>()
            where TFilter : class
        {
            AsyncLocal<bool> disabled = _disabled.GetOrAdd(typeof(TFilter), _ => new AsyncLocal<bool>());
            bool previous = disabled.Value;
            disabled.Value = true;
            return new DisposeAction(() => disabled.Value = previous);
        }

        public bool IsEnabled<TFilter>()
            where TFilter : class
        {
            return !(_disabled.TryGetValue(typeof(TFilter), out AsyncLocal<bool> disabled) && disabled.Value);
        }
    }
}
