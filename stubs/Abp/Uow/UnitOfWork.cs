// Replaces Volo.Abp.Uow (not served on NuGet): one transaction per HTTP call to an application service.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Services;

namespace Volo.Abp.Uow
{
    /// <summary>
    /// Marks a method that runs in one unit of work. Every HTTP call to an application service already does
    /// (see <see cref="UnitOfWorkActionFilter"/>), so the attribute only documents it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Interface)]
    public class UnitOfWorkAttribute : Attribute
    {
    }

    /// <summary>
    /// Begins a transaction on the request's DbContext before an application-service action, saves and commits
    /// after it, and rolls back when it throws. Does nothing when no DbContext is registered.
    /// </summary>
    public class UnitOfWorkActionFilter : IAsyncActionFilter
    {
        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            DbContext dbContext = context.Controller is ApplicationService
                ? context.HttpContext.RequestServices.GetService<DbContext>()
                : null;
            if (dbContext == null)
            {
                await next().ConfigureAwait(false);
                return;
            }

            IDbContextTransaction transaction = dbContext.Database.IsRelational() && dbContext.Database.CurrentTransaction == null
                ? await dbContext.Database.BeginTransactionAsync().ConfigureAwait(false)
                : null;
            try
            {
                ActionExecutedContext executed = await next().ConfigureAwait(false);
                if (executed.Exception != null && !executed.ExceptionHandled)
                {
                    if (transaction != null)
                    {
                        await transaction.RollbackAsync().ConfigureAwait(false);
                    }

                    return;
                }

                await dbContext.SaveChangesAsync().ConfigureAwait(false);
                if (transaction != null)
                {
                    await transaction.CommitAsync().ConfigureAwait(false);
                }
            }
            finally
            {
                if (transaction != null)
                {
                    await transaction.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
