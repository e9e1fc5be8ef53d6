namespace EvneTro.Services;

public static class DeferredProceduresMauiAppBuilderExtensions
{
    /// <summary>
    /// Registers the queue and every procedure set, with AbandonedInvocationProcedures always
    /// included. The queue runs while the app is in the foreground.
    /// </summary>
    public static MauiAppBuilder AddDeferredProcedures(this MauiAppBuilder builder, Action<IDeferredProceduresOptionsBuilder> configure)
    {
        var options = new DeferredProceduresOptionsBuilder(builder.Services);
        options.AddProcedures<AbandonedInvocationProcedures>();
        configure(options);

        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton<DeferredProcedures>();
        builder.Services.AddSingleton<IDeferredProcedures>(sp => sp.GetRequiredService<DeferredProcedures>());
        builder.Services.AddForegroundHostedService(sp => sp.GetRequiredService<DeferredProcedures>());
        return builder;
    }
}
