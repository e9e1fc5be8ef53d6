using EvneTro.Data.DeferredInvocations;
using EvneTro.Data.Files;
using EvneTro.Data.Journal;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using MongoDB.Bson;

namespace EvneTro.Data;

public class CareDbContext(DbContextOptions<CareDbContext> options) : SynchronizedDbContext<CareDbContext>(options)
{
    public DbSet<DeferredInvocationEntity> DeferredInvocations => Set<DeferredInvocationEntity>();
    public DbSet<LocalMediaEntity> LocalMedia => Set<LocalMediaEntity>();
    public DbSet<JournalTemplateEntity> JournalTemplates => Set<JournalTemplateEntity>();
    public DbSet<JournalEntryEntity> JournalEntries => Set<JournalEntryEntity>();

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Every ObjectId property is stored as its hex string, through the converter below.
        configurationBuilder.Properties<ObjectId>().HaveConversion<ObjectIdToStringConverter>();
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ApplyConfiguration(new JournalTemplateEntityConfiguration());

        modelBuilder.Entity<DeferredInvocationEntity>()
            .Property(e => e.Dependencies).HasJsonSerialization();

        modelBuilder.Entity<LocalMediaEntity>()
            .Property(e => e.Parts).HasJsonSerialization();

        modelBuilder.Entity<JournalEntryEntity>(entity =>
        {
            entity.ToTable("JournalEntries");
            // Rows must arrive with their Id; the database never generates one.
            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.Content).HasJsonSerialization();
            entity.Property(e => e.SharedWith).HasJsonSerialization();
            entity.Property(e => e.TemplateFeedback).HasJsonSerialization();
        });
    }

    /// <summary>
    /// Parse throws when a stored value is not a valid ObjectId string.
    /// </summary>
    private sealed class ObjectIdToStringConverter() : ValueConverter<ObjectId, string>(
        id => id.ToString(),
        value => ObjectId.Parse(value));
}
