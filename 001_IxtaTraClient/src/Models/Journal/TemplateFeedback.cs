using System.Collections.Immutable;
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// Represents feedback for a template an individual has completed
/// </summary>
public record TemplateFeedback
{
    /// <summary>
    /// Id of the template
    /// </summary>
    public required ObjectId TemplateId { get; set; }

    /// <summary>
    /// Type of the template
    /// Do not client side validate, let's be a bit more flexible here in case we introduce new template types in the future
    /// </summary>
    public TemplateType TemplateType { get; set; }

    /// <summary>
    /// The selected prompt values
    /// </summary>
    public SequenceEquatableImmutableList<PromptResponse> PromptResponses { get; set; } = [];
}
