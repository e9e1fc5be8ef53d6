/*
 * Defines the stored form of journal templates and the EF Core mapping that puts them in the
 * JournalTemplates table. It also defines the check-in prompt types nested in a template and the
 * feedback types that hold responses to a template's prompts. The configuration makes the ObjectId
 * key assigned by the caller and marks the timestamps and template type as required. The deletion,
 * archive, title, description and category columns stay optional.
 */
using System.ComponentModel.DataAnnotations.Schema;
using IxtaTra.Client.Models.Journal;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MongoDB.Bson;

namespace EvneTro.Data.Journal;

public class JournalTemplateEntityConfiguration : IEntityTypeConfiguration<JournalTemplateEntity>
{
    public void Configure(EntityTypeBuilder<JournalTemplateEntity> builder)
    {
        builder.ToTable("JournalTemplates");

        // Id Key and No AutoIncrement
        builder.HasKey(je => je.Id);
        // ValueGeneratedNever means EF Core never creates the key, so each template must be given
        // its ObjectId before it is saved.
        builder.Property(je => je.Id).IsRequired().ValueGeneratedNever();
        
        builder.Property(je => je.CreatedAt).IsRequired();
        builder.Property(je => je.UpdatedAt).IsRequired();
        builder.Property(je => je.DeletedAt);
        builder.Property(je => je.ArchivedAt);
        builder.Property(je => je.Type).IsRequired();
        builder.Property(je => je.Title);
        builder.Property(je => je.Description);
        builder.Property(je => je.Category);
        // The prompt list, including each prompt's options, is mapped through
        // HasJsonSerialization; CheckinPromptEntity declares no key of its own.
        builder.Property(je => je.CheckinPrompts).HasJsonSerialization();
    }
}

public class JournalTemplateEntity
{
    public ObjectId Id { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public DateTime? DeletedAt { get; set; }
    public DateTime? ArchivedAt { get; set; }
    public TemplateType Type { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public TemplateContentCategory? Category { get; set; }
    public List<CheckinPromptEntity> CheckinPrompts { get; set; } = [];
}

public class CheckinPromptEntity
{
    public CheckinPromptSelectionMode SelectionMode { get; set; }
    public required string Prompt { get; set; }
    public List<string> Options { get; set; } = [];
}

#region Check-in Feedback Entities

public class PromptResponseEntity
{
    /// <summary>
    /// Stores a list of selected values for a prompt response.
    /// </summary>
    public List<int> SelectedValues { get; set; } = [];
}

public class TemplateFeedbackEntity
{
    /// <summary>
    /// Feedback refers to its template by a required ObjectId and keeps the template type alongside
    /// it.
    /// </summary>
    public required ObjectId TemplateId { get; set; }
    public TemplateType TemplateType { get; set; }

    public List<PromptResponseEntity> PromptResponses { get; set; } = [];
}

#endregion
