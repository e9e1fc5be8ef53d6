using System.Collections.Immutable;
using MongoDB.Bson;
namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// A journal template
/// </summary>
public record JournalTemplate
{
	/// <summary>
	/// The id of the journal template
	/// </summary>
	public required ObjectId Id { get; set; }
	/// <summary>
	/// The date the journal template was created
	/// </summary>
	public DateTime CreatedAt { get; set; }
	/// <summary>
	/// The date the journal template was last updated
	/// </summary>
	public DateTime UpdatedAt { get; set; }
	/// <summary>
	/// For soft deletion - the deleted date
	/// </summary>
	public DateTime? DeletedAt { get; set; }
	/// <summary>
	/// The date the template was archived and hidden from the clients main list
	/// </summary>
	public DateTime? ArchivedAt { get; set; }

	public required TemplateType Type { get; set; }

	public string? Title { get; set; }

	public string? Description { get; set; }

	public TemplateContentCategory? Category { get; set; }

	private SequenceEquatableImmutableList<CheckinPrompt>? _checkinPrompts;
	/// <summary>
	/// Never returns null, since a missing or null value reads as an empty list. Record equality
	/// compares the backing field, so a template set to null and one set to an empty list are not
	/// equal.
	/// </summary>
	public SequenceEquatableImmutableList<CheckinPrompt> CheckinPrompts { get => _checkinPrompts ?? []; set => _checkinPrompts = value; }
}
