namespace IxtaTra.Client.Requests;

/// <summary>
/// Serializes as {}, the body of calls that carry no data.
/// </summary>
public sealed record EmptyRequest
{
    public static EmptyRequest Instance { get; } = new();
}
