/*
 * Writes a journal entry through the app's pooled database context, then records a visit on that
 * entry alone and reads the row back. Each using block opens and saves its own unit of work, so
 * the reader sees only what was saved.
 */
using EvneTro.Data;
using EvneTro.Data.Journal;
using IxtaTra.Client.Models.Journal;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;

namespace EvneTro.Tests;

public class CareDbContextTests : DataFolder
{
    [Fact]
    public async Task AJournalEntryKeepsItsJsonColumnsAndAVisitWritesOnlyVisitedAt()
    {
        var services = new ServiceCollection()
            .AddSynchronizedDbContextPool<CareDbContext, CareDbContextOptionsConfigurator>()
            .BuildServiceProvider();
        // The schema must exist before the first unit of work writes.
        await services.GetRequiredService<IAppDbContextMigrator>().MigrateAsync();
        var factory = services.GetRequiredService<IUnitOfWorkFactory<CareDbContext>>();
        var id = ObjectId.GenerateNewId();
        var file = ObjectId.GenerateNewId();
        var template = ObjectId.GenerateNewId();
        var visitedAt = new DateTime(2025, 5, 6, 7, 8, 9);

        using (var unitOfWork = factory.Create())
        {
            unitOfWork.Add(new JournalEntryEntity
            {
                Id = id,
                CreatedAt = new DateTime(2025, 1, 2),
                UpdatedAt = new DateTime(2025, 1, 3),
                OwnerId = ObjectId.GenerateNewId(),
                Content = new ContentEntity { Title = "Walk", Body = "By the river", Files = [file] },
                SharedWith = [ObjectId.GenerateNewId()],
                EntryStatus = JournalEntryStatus.Saved,
                TemplateFeedback = new TemplateFeedbackEntity
                {
                    TemplateId = template,
                    TemplateType = TemplateType.CheckIn,
                    PromptResponses = [new PromptResponseEntity { SelectedValues = [2, 3] }],
                },
            });
            await unitOfWork.SaveChangesAsync();
        }

        using (var unitOfWork = factory.Create())
        {
            // The stub holds only the id and the visit time; its default dates and owner and its
            // null content must not reach the stored row.
            var visit = new JournalEntryEntity { Id = id, CreatedAt = default, UpdatedAt = default, OwnerId = default, Content = null!, VisitedAt = visitedAt };
            unitOfWork.Attach(visit);
            // Only VisitedAt is marked modified, so the save is expected to write that one column;
            // the UpdatedAt assertion below, still 3 January, checks that the rest was left alone.
            unitOfWork.Entry(visit).Property(j => j.VisitedAt).IsModified = true;
            await unitOfWork.SaveChangesAsync();
        }

        using var reader = factory.Create();
        var stored = (await reader.ReadAsync(db => db.Query<JournalEntryEntity>().Where(j => j.Id == id))).Single();
        // The content, its file list, the shared-with list and the template feedback with its
        // selected values all come back as written.
        Assert.Equal(("Walk", "By the river", file), (stored.Content.Title, stored.Content.Body, stored.Content.Files!.Single()));
        Assert.Single(stored.SharedWith!);
        Assert.Equal((template, TemplateType.CheckIn), (stored.TemplateFeedback!.TemplateId, stored.TemplateFeedback.TemplateType));
        Assert.Equal([2, 3], stored.TemplateFeedback.PromptResponses.Single().SelectedValues);
        Assert.Equal((JournalEntryStatus.Saved, new DateTime(2025, 1, 3), visitedAt), (stored.EntryStatus, stored.UpdatedAt, stored.VisitedAt));
    }
}
