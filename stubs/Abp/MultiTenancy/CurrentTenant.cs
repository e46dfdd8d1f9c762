// Replaces Volo.Abp.MultiTenancy's current tenant (not served on NuGet): an ambient tenant id.
using System;
using System.Threading;

namespace Volo.Abp.MultiTenancy
{
    /// <summary>
    /// The tenant the current code runs for (null: the host).
    /// </summary>
    public interface ICurrentTenant
    {
        Guid? Id { get; }

        /// <summary>
        /// Runs as tenant <paramref name="id"/> until the result is disposed.
        /// </summary>
        IDisposable Change(Guid? id);
    }

    /// <summary>
    /// Keeps the tenant id in the async flow; it starts as null (the host).
    /// </summary>
    public class CurrentTenant : ICurrentTenant
    {
        private readonly AsyncLocal<Guid?> _id = new AsyncLocal<Guid?>();

        public Guid? Id => _id.Value;

        public IDisposable Change(Guid? id)
        {
            Guid? previous = _id.Value;
            _id.Value = id;
            return new DisposeAction(() => _id.Value = previous);
        }
    }
}
