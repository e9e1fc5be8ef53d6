using MongoDB.Bson;

namespace EvneTro.Data.Journal;

public class ContentEntity
{
    /// <summary>
    /// A null Files or Tags is not the same as an empty list.
    /// </summary>
    public DateTime? UpdatedAt { get; set; }
    public required string Title { get; set; }
    public string? Body { get; set; }
    public List<ObjectId>? Files { get; set; }
    public List<ObjectId>? Tags { get; set; }
}
