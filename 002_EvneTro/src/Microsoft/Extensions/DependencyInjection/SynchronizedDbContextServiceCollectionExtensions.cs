/*
 * Registers a DbContext type with its shared synchronizer, options configurator and migrator,
 * either as a plain scoped context or backed by a pooled factory. In both variants the context
 * instance itself is also registered as the scoped IUnitOfWork. The pooled variant adds a
 * singleton factory that hands out new units of work outside any scope.
 */
#nullable disable

using EvneTro.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.Extensions.DependencyInjection;

public static class SynchronizedDbContextServiceCollectionExtensions
{
    /// <summary>
    /// Adds a synchronized DbContext that shares its connection with the sqlite-net-pcl connection.
    /// This ensures that both ORM's are working on the same connection instance.
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "Only used by dotnet ef migration tool")]
    public static IServiceCollection AddSynchronizedDbContext<TDbContext, TDbContextOptionsConfigurator>(this IServiceCollection services)
        where TDbContext : SynchronizedDbContext<TDbContext>
        where TDbContextOptionsConfigurator : class, IDbContextOptionsConfigurator<TDbContext>
    {
        // AddDbContext registers the context as scoped; resolving IUnitOfWork in the same scope
        // returns that same instance.
        services.AddDbContextDependencies<TDbContext, TDbContextOptionsConfigurator>()
            .AddDbContext<TDbContext>((serviceProvider, optionsBuilder) =>
                serviceProvider.GetRequiredService<IDbContextOptionsConfigurator<TDbContext>>()
                    .Configure(optionsBuilder))
            .AddScoped<IUnitOfWork<TDbContext>>(sp => sp.GetRequiredService<TDbContext>());

        return services;
    }

    public static IServiceCollection AddSynchronizedDbContextPool<TDbContext, TDbContextOptionsConfigurator>(this IServiceCollection services)
        where TDbContext : SynchronizedDbContext<TDbContext>
        where TDbContextOptionsConfigurator : class, IDbContextOptionsConfigurator<TDbContext>
    {
        services.AddDbContextDependencies<TDbContext, TDbContextOptionsConfigurator>()
            .AddPooledDbContextFactory<TDbContext>((serviceProvider, optionsBuilder) =>
                serviceProvider.GetRequiredService<IDbContextOptionsConfigurator<TDbContext>>()
                    .Configure(optionsBuilder))
            .AddScoped(sp => sp.GetRequiredService<IDbContextFactory<TDbContext>>().CreateDbContext())
            .AddScoped<IUnitOfWork<TDbContext>>(sp => sp.GetRequiredService<TDbContext>())
            .AddSingleton<IUnitOfWorkFactory<TDbContext>, UnitOfWorkFactory<TDbContext>>();

        return services;
    }

    private static IServiceCollection AddDbContextDependencies<TDbContext, TDbContextOptionsConfigurator>(this IServiceCollection services)
        where TDbContext : SynchronizedDbContext<TDbContext>
        where TDbContextOptionsConfigurator : class, IDbContextOptionsConfigurator<TDbContext>
    {
        // Singletons shared by both variants; the migrator is always CareDbContextMigrator,
        // whatever TDbContext is.
        return services
            .AddSingleton<IDbContextSynchronizer<TDbContext>, DbContextSynchronizer<TDbContext>>()
            .AddSingleton<IDbContextOptionsConfigurator<TDbContext>, TDbContextOptionsConfigurator>()
            .AddSingleton<IAppDbContextMigrator, CareDbContextMigrator>();
    }

    private class UnitOfWorkFactory<TDbContext>(IDbContextFactory<TDbContext> dbContextFactory) : IUnitOfWorkFactory<TDbContext>
        where TDbContext : SynchronizedDbContext<TDbContext>
    {
        public IUnitOfWork<TDbContext> Create()
        {
            // The context itself serves as the unit of work, and each call creates a new instance
            // from the pool.
            return dbContextFactory.CreateDbContext();
        }
    }
}
