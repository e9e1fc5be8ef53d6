namespace IxtaTra.Client.Models.Common;

/// <summary>
/// Id is the uploaded file's id; Url stays null while the file is processing.
/// </summary>
public sealed record Avatar(string Id, string? Url);
