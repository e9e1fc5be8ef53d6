// Stands in for the care API server: builds the web app, checks the access token and shapes the errors.
namespace CareApi;

public static class CareApiServer
{
    public static WebApplication Create(string[] args, TimeProvider? time = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton(time ?? TimeProvider.System);
        builder.Services.AddSingleton<Store>();
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = Store.Json.PropertyNamingPolicy);
        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();
        var gate = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try
            {
                await next(context);
            }
            finally
            {
                gate.Release();
            }
        });

        var authed = app.MapGroup("").AddEndpointFilter(async (context, next) =>
        {
            var user = store.UserForAccessToken(Token(context.HttpContext));
            if (user is null)
            {
                return Error(401, "Unauthorized", "Missing, unknown or expired access token");
            }

            context.HttpContext.Items[typeof(User)] = user;
            return await next(context);
        });

        AccountEndpoints.Map(app, authed, store);
        JournalEndpoints.Map(authed, store);
        LessonEndpoints.Map(authed, store);
        OtherEndpoints.Map(app, authed, store);
        return app;
    }

    public static string? Token(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..] : header.Length > 0 ? header : null;
    }

    public static User Caller(this HttpContext context) => (User)context.Items[typeof(User)]!;

    public static string BaseUrl(this HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}";

    public static IResult Error(int status, string errorName, string message) =>
        Results.Json(new { errorName, message }, Store.Json, statusCode: status);

    public static IResult NotFound(string what) => Error(404, "NotFound", $"{what} not found");

    public static IResult Forbidden(string what) => Error(403, "Forbidden", $"{what} belongs to another user");
}
