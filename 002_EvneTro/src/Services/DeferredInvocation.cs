using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// An invocation stored in the database for deferred invocation
/// </summary>
/// <param name="Method">The name of the method</param>
/// <param name="CreatedAt">The time that the invocation was created</param>
/// <param name="BsonDocument">The serialized invocation in BSON</param>
public record DeferredInvocation(string? Tag, string? Method, DateTimeOffset CreatedAt, string BsonDocument)
{
    /// <summary>
    /// Database ID
    /// </summary>
    public long Id { init; get; }
}
