using System.Collections.Immutable;
namespace IxtaTra.Client.Models.Journal;
/// <summary>
/// Describes a single mood or convo tracker template.
/// </summary>
public record CheckinPrompt
{
	/// <summary>
	/// How many responses or check-ins the user should choose.
	/// </summary>
	public required CheckinPromptSelectionMode SelectionMode { get; set; }

	/// <summary>
	/// The main prompt, or title, to the mood or convo tracker template.
	/// </summary>
	public required string Prompt { get; set; }

	/// <summary>
	/// Prompt options
	/// </summary>
	public SequenceEquatableImmutableList<string> Options { get; set; } = [];
}
