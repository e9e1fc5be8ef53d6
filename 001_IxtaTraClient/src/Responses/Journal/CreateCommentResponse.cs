using System.Diagnostics.CodeAnalysis;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Journal;

/// <summary>
/// Never read; any JSON object body deserializes to it.
/// </summary>
[ExcludeFromCodeCoverage]
public class CreateCommentResponse
{
    public ObjectId Id { get; set; }
}
