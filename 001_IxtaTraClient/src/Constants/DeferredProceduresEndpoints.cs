/*
 * Builds the error-dump route from an error's ObjectId.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Constants;

public static class DeferredProceduresEndpoints
{
    public static string DumpError(ObjectId errorId) => $"/deferred-procedures/error/{errorId}";
}
