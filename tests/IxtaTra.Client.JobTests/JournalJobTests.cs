/*
 * Drives the journal and file clients end to end against a local care API server that StandInTests
 * starts for each test, using data the server already holds. Each test logs in through LogInAsync,
 * builds clients on the returned connector, makes its calls in order and asserts at the end. The
 * first test follows one entry through create, a repeated create, update, share and delete. The
 * second uploads a file in parts and attaches it to a new entry. The third reads templates and
 * then adds and deletes a comment on an existing entry.
 */
using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Requests.FIle;
using IxtaTra.Client.Requests.Journal;
using MongoDB.Bson;

namespace IxtaTra.Client.JobTests;

public sealed class JournalJobTests : StandInTests
{
    /// <summary>
    /// The only user the entry is shared with; it is read back as the single SharedWith item.
    /// </summary>
    private static readonly ObjectId Staff = ObjectId.Parse("64a000000000000000000004");

    [Fact]
    public async Task SyncsCreatesUpdatesSharesAndDeletesEntries()
    {
        var journal = new JournalClient(await LogInAsync());
        // Taken before anything is created, so listings filtered by this time return only the new
        // entry, while the null filter below returns the two entries the owner already has.
        var since = DateTime.UtcNow;
        var id = ObjectId.GenerateNewId();
        // Create sends "Draft" and update sends "saved"; the final state is read back as
        // JournalEntryStatus.Saved.
        var create = new JournalEntryCreateRequest { Id = id, CreatedAt = since, Title = "Park day", Body = "Sunny", Status = "Draft" };
        var update = new JournalEntryUpdateRequest { Id = id, UpdatedAt = since, Title = "Park day out", Body = "Sunny", Status = "saved" };

        Assert.Equal(2, (await journal.GetJournalEntriesByOwnerIdAsync(new JournalEntryGetRequest(null))).JournalEntries.Count);
        await journal.CreateJournalEntryAsync(create);
        // The same Id is created twice; the later Assert.Single shows that the repeat neither
        // fails nor adds a second entry.
        await journal.CreateJournalEntryAsync(create);
        await journal.UpdateJournalEntryAsync(id, update);
        await journal.ShareJournalEntryAsync(id, new JournalEntryShareRequest { Id = id, SharedOn = since, SharedWith = [Staff] });
        // Read before the delete so that it holds the updated title, status and share.
        var entry = Assert.Single((await journal.GetJournalEntriesByOwnerIdAsync(new JournalEntryGetRequest(since))).JournalEntries);
        await journal.DeleteJournalEntryAsync(id, new JournalEntryDeleteRequest { Id = id, DeletedAt = DateTime.UtcNow });
        // After the delete the entry is still listed, with DeletedAt set, so a sync can learn
        // about the removal.
        var deleted = Assert.Single((await journal.GetJournalEntriesByOwnerIdAsync(new JournalEntryGetRequest(since))).JournalEntries);
        // An update to an id the server has never seen raises ApiException with 404.
        var missing = await Assert.ThrowsAsync<ApiException>(() => journal.UpdateJournalEntryAsync(ObjectId.GenerateNewId(), update));

        Assert.Equal((id, "Park day out", JournalEntryStatus.Saved, Staff), (entry.Id, entry.Content.Title, entry.EntryStatus, Assert.Single(entry.SharedWith)));
        Assert.NotNull(deleted.DeletedAt);
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    [Fact]
    public async Task OpensAnEntryWithAFileUploadedInParts()
    {
        var connector = await LogInAsync();
        var files = new FileClient(connector);
        // Two chunks of 4 and 2 bytes, so the upload asks for two parts and Zip pairs each
        // returned part with one chunk.
        byte[][] chunks = [[1, 2, 3, 4], [5, 6]];
        var fileId = ObjectId.GenerateNewId();
        // A plain HttpClient, outside the API connector, puts the part bytes to the URLs the
        // server returns and downloads the finished file.
        using var http = new HttpClient();

        var upload = await files.CreateMultipartUploadAsync(new CreateMultipartUploadRequest("clip.mp4", chunks.Length));
        var parts = new List<MultipartUploadPartCompletion>();
        foreach (var (part, chunk) in upload.Parts.Zip(chunks))
        {
            var response = await http.PutAsync(part.Url, new ByteArrayContent(chunk));
            // The part's ETag is sent back without its quotes when the upload is completed.
            parts.Add(new MultipartUploadPartCompletion(part.PartNumber, response.Headers.ETag!.Tag.Replace("\"", "")));
        }
        // The client chooses fileId and later refers to the file by it when creating the entry.
        await files.CompleteMultipartUploadAsync(new CompleteMultipartUploadRequest(upload.FileName, fileId, upload.UploadId, [.. parts]));
        var journal = new JournalClient(connector);
        var id = ObjectId.GenerateNewId();
        await journal.CreateJournalEntryAsync(new JournalEntryCreateRequest { Id = id, Title = "Clip", Status = "saved", Files = [fileId] });
        var file = Assert.Single((await journal.GetJournalAsync(id)).FileUrls);

        // The upload was named clip.mp4, and the entry reports the file as Video.
        Assert.Equal((fileId, CareFileType.Video), (file.Id, file.Type));
        // The downloaded bytes must be the chunks joined in part order: 1, 2, 3, 4, 5, 6.
        Assert.Equal(chunks.SelectMany(c => c), await http.GetByteArrayAsync(file.Url));
    }

    [Fact]
    public async Task ListsTemplatesAndComments()
    {
        var journal = new JournalClient(await LogInAsync());
        // An entry the server already holds. The test expects two comments after adding one, so
        // one comment was already there.
        var entryId = ObjectId.Parse("650000000000000000000001");
        var commentId = ObjectId.GenerateNewId();

        var templates = (await journal.GetJournalTemplatesAsync()).JournalTemplates;
        await journal.CreateCommentAsync(entryId, new CommentCreateRequest { Id = commentId, JournalId = entryId, CreatedAt = DateTime.UtcNow, Body = "Thanks!" });
        // Deleting a comment keeps it in the list with DeletedAt set, as the last assertion
        // checks.
        await journal.DeleteCommentAsync(entryId, commentId, new CommentDeleteRequest { DeletedAt = DateTime.UtcNow });
        var comments = (await journal.GetCommentsAsync(entryId)).Comments;

        Assert.Contains(templates, t => t.Type == TemplateType.Suggestion);
        // The check-in template must carry exactly three prompts.
        Assert.Contains(templates, t => t is { Type: TemplateType.CheckIn, CheckinPrompts.Count: 3 });
        Assert.Equal(2, comments.Count);
        Assert.NotNull(comments.Single(c => c.Id == commentId).DeletedAt);
    }
}
