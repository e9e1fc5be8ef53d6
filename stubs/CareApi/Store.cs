// Stands in for the care API server: its in-memory data, seeded from seed.json, with the tokens and codes it issues.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CareApi;

public sealed class User
{
    public string Id { get; set; } = Store.NewId();
    public string OrganizationId { get; set; } = "";
    public string OrganizationName { get; set; } = "";
    public string Role { get; set; } = "parent";
    public string? Username { get; set; }
    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? PhoneNumber { get; set; }
    public string? Pronoun { get; set; }
    public bool IsAccountActive { get; set; }
    public string? AvatarFileId { get; set; }
    public PushSettings PushNotificationSettings { get; set; } = new(true, true);
    public List<string> AssociatedUserIds { get; set; } = [];
    public int FailedLogins { get; set; }
}

public sealed record PushSettings(bool LessonAssignment, bool JournalUpdates);

public sealed class EntryContent
{
    public DateTime? UpdatedAt { get; set; }
    public string Title { get; set; } = "";
    public string? Body { get; set; }
    public List<string> Files { get; set; } = [];
    public List<string> Tags { get; set; } = [];
}

public sealed class JournalEntry
{
    public string Id { get; set; } = Store.NewId();
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public DateTime? DeletedAt { get; set; }
    public DateTime? SharedOn { get; set; }
    public string OwnerId { get; set; } = "";
    public EntryContent Content { get; set; } = new();
    public List<string> SharedWith { get; set; } = [];
    public string EntryStatus { get; set; } = "saved";
    public JsonNode? TemplateFeedback { get; set; }
    public int CommentCount { get; set; }
}

public sealed class Comment
{
    public string Id { get; set; } = Store.NewId();
    public string JournalId { get; set; } = "";
    public string OwnerId { get; set; } = "";
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public DateTime? DeletedAt { get; set; }
    public string? Body { get; set; }
    public List<string> Files { get; set; } = [];
    public List<string> Tags { get; set; } = [];
}

public sealed class Notification
{
    public string Id { get; set; } = Store.NewId();
    public string UserId { get; set; } = "";
    public string Type { get; set; } = "unknown";
    public DateTime CreatedAt { get; set; }
    public DateTime? ViewedAt { get; set; }
    public JsonNode? JournalComment { get; set; }
    public JsonNode? JournalEntry { get; set; }
    public JsonNode? Lesson { get; set; }
}

public sealed class Step
{
    public string Id { get; set; } = Store.NewId();
    public string? Title { get; set; }
    public string? Text { get; set; }
    public bool Active { get; set; } = true;
    public int? Timer { get; set; }
    public string? ImageFileId { get; set; }
    public string? VideoFileId { get; set; }
    public string? AudioFileId { get; set; }
}

public sealed class Lesson
{
    public string Id { get; set; } = Store.NewId();
    public string Title { get; set; } = "";
    public string? Description { get; set; }
    public string ContentAreaId { get; set; } = "";
    public string Type { get; set; } = "Task";
    public string? ParentId { get; set; }
    public bool IsLibraryLesson { get; set; }
    public string OrganizationId { get; set; } = "";
    public string? CreatedById { get; set; }
    public string? AssignedToId { get; set; }
    public string? AssignedById { get; set; }
    public string? DuplicatedFromId { get; set; }
    public string? RootContentId { get; set; }
    public bool Sharable { get; set; }
    public string PublishStatus { get; set; } = "published";
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public List<Step> Steps { get; set; } = [];
    public List<string> VisitedStepIds { get; set; } = [];
    public string? CurrentStepId { get; set; }
    public int CompletionPercentage { get; set; }
    public DateTime? FirstCompletedDate { get; set; }
}

public sealed record ContentArea(string Id, string Title);

public sealed class StoredFile
{
    public string Id { get; set; } = Store.NewId();
    public string? OwnerId { get; set; }
    public string FileName { get; set; } = "";
    public string ContentType { get; set; } = "application/octet-stream";
    public byte[] Bytes { get; set; } = [];
}

public sealed record Code(string UserId, string Value, DateTimeOffset ExpiresAt, string? PendingEmail = null);

public sealed record Mail(string To, string Subject, string Code);

public sealed record Upload(string UserId, string FileName, int Parts, Dictionary<int, (byte[] Bytes, string ETag)> Received);

public sealed class Seed
{
    public List<User> Users { get; set; } = [];
    public List<ContentArea> ContentAreas { get; set; } = [];
    public List<Lesson> Lessons { get; set; } = [];
    public List<JournalEntry> JournalEntries { get; set; } = [];
    public List<Comment> Comments { get; set; } = [];
    public List<Notification> Notifications { get; set; } = [];
    public JsonArray JournalTemplates { get; set; } = [];
    public JsonObject AppInfo { get; set; } = [];
    public List<SeedFile> Files { get; set; } = [];
}

public sealed record SeedFile(string Id, string FileName, string ContentType, string Base64);

public sealed class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    private readonly TimeProvider _time;
    private readonly TimeSpan _tokenLifetime, _refreshLifetime, _codeLifetime;
    private readonly ILogger _log;
    private readonly Dictionary<string, (string UserId, DateTimeOffset ExpiresAt)> _accessTokens = [], _refreshTokens = [];

    public List<User> Users { get; }
    public List<ContentArea> ContentAreas { get; }
    public List<Lesson> Lessons { get; }
    public List<JournalEntry> Entries { get; }
    public List<Comment> Comments { get; }
    public List<Notification> Notifications { get; }
    public JsonArray JournalTemplates { get; }
    public JsonObject AppInfo { get; }
    public Dictionary<string, StoredFile> Files { get; }
    public Dictionary<string, Upload> Uploads { get; } = [];
    public Dictionary<string, string> Devices { get; } = [];
    public List<JsonObject> Activities { get; } = [];
    public Dictionary<string, JsonNode?> ErrorDumps { get; } = [];
    public Dictionary<string, Code> Passcodes { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, Code> ResetCodes { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<Mail> Outbox { get; } = [];

    public Store(IConfiguration config, TimeProvider time, ILogger<Store> log)
    {
        _time = time;
        _log = log;
        _tokenLifetime = TimeSpan.FromSeconds(config.GetValue("CareApi:TokenLifetimeSeconds", 900));
        _refreshLifetime = TimeSpan.FromSeconds(config.GetValue("CareApi:RefreshTokenLifetimeSeconds", 2592000));
        _codeLifetime = TimeSpan.FromSeconds(config.GetValue("CareApi:CodeLifetimeSeconds", 600));
        var path = config["CareApi:SeedFile"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), Json)!;
        (Users, ContentAreas, Lessons, Entries, Comments, Notifications) = (seed.Users, seed.ContentAreas, seed.Lessons, seed.JournalEntries, seed.Comments, seed.Notifications);
        (JournalTemplates, AppInfo) = (seed.JournalTemplates, seed.AppInfo);
        Files = seed.Files.ToDictionary(f => f.Id, f => new StoredFile { Id = f.Id, FileName = f.FileName, ContentType = f.ContentType, Bytes = Convert.FromBase64String(f.Base64) });
    }

    public DateTime Now => _time.GetUtcNow().UtcDateTime;

    public static string NewId() => RandomNumberGenerator.GetHexString(24, lowercase: true);

    public (string Access, string Refresh) IssueTokens(string userId)
    {
        var refresh = RandomNumberGenerator.GetHexString(64, lowercase: true);
        _refreshTokens[refresh] = (userId, _time.GetUtcNow() + _refreshLifetime);
        return (IssueAccessToken(userId), refresh);
    }

    public string IssueAccessToken(string userId)
    {
        var access = RandomNumberGenerator.GetHexString(64, lowercase: true);
        _accessTokens[access] = (userId, _time.GetUtcNow() + _tokenLifetime);
        return access;
    }

    public User? UserForAccessToken(string? token) => Lookup(_accessTokens, token);

    public User? UserForRefreshToken(string? token) => Lookup(_refreshTokens, token);

    private User? Lookup(Dictionary<string, (string UserId, DateTimeOffset ExpiresAt)> tokens, string? token)
    {
        if (token is null || !tokens.TryGetValue(token, out var t) || t.ExpiresAt <= _time.GetUtcNow())
        {
            return null;
        }

        return Users.FirstOrDefault(u => u.Id == t.UserId);
    }

    public void SendCode(Dictionary<string, Code> codes, string email, User user, string subject, string? pendingEmail = null)
    {
        var value = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        codes[email] = new Code(user.Id, value, _time.GetUtcNow() + _codeLifetime, pendingEmail);
        Outbox.Add(new Mail(email, subject, value));
        _log.LogInformation("Mail to {Email}: {Subject} {Code}", email, subject, value);
    }

    public bool IsExpired(Code code) => code.ExpiresAt <= _time.GetUtcNow();

    public User? UserByEmail(string? email) =>
        Users.FirstOrDefault(u => u.Email != null && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

    public void Notify(string userId, string type, object? journalComment = null, object? journalEntry = null, object? lesson = null) =>
        Notifications.Add(new Notification
        {
            UserId = userId,
            Type = type,
            CreatedAt = Now,
            JournalComment = JsonSerializer.SerializeToNode(journalComment, Json),
            JournalEntry = JsonSerializer.SerializeToNode(journalEntry, Json),
            Lesson = JsonSerializer.SerializeToNode(lesson, Json),
        });
}
