/*
 * Unit tests for ApiConnector's request building, error mapping, timeout, re-authentication and
 * JSON handling, with no network involved. Each test first queues replies on TestConnector's
 * FakeHandler and then calls a client or the connector. The handler answers requests in queue
 * order and records each request's URI, headers and body, so a test can check what went out. The
 * connector's local zone is fixed at UTC+2, which makes the time-zone header predictable.
 */
using System.Collections.Immutable;
using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.Journal;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Responses;
using MongoDB.Bson;

namespace IxtaTra.Client.Tests;

public class ApiConnectorTests
{
    private const string Id = "65f1c2a4b7e8d90012345678";
    /// <summary>
    /// Tests change Auth during a run to control the Authorization header.
    /// </summary>
    private readonly FakeTokens _tokens = new() { Auth = "access-token", Refresh = "refresh-token" };
    private readonly TestConnector _connector;

    public ApiConnectorTests()
    {
        // A fixed UTC+2 zone makes the X-Timezone-Offset header "-120": the offset in minutes with
        // its sign reversed.
        _connector = new TestConnector(_tokens, TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2"));
    }

    [Fact]
    public async Task SendsItsHeadersUnderTheBaseAddressPathPrefix()
    {
        // The three replies are taken in order by the login, the refresh and the user-info calls.
        _connector.Handler.Reply(HttpStatusCode.OK, """{"accessToken":"a","refreshToken":"r"}""")
            .Reply(HttpStatusCode.OK, """{"accessToken":"b"}""")
            .Reply(HttpStatusCode.OK, $$"""{"id":"{{Id}}","organizationId":"o"}""");
        var auth = new AuthClient(_connector);

        var login = await auth.LoginAsync(new LoginRequest("ana", "secret"));
        var refreshed = await auth.RefreshTokenAsync();
        // With an empty auth token, the user-info request goes out without an Authorization
        // header.
        _tokens.Auth = "";
        await auth.GetUserInfoAsync();

        var (loginSent, refreshSent, userSent) = (_connector.Handler.Sent[0], _connector.Handler.Sent[1], _connector.Handler.Sent[2]);
        Assert.Equal(("a", "r", "b"), (login.AccessToken, login.RefreshToken, refreshed.AccessToken));
        // The relative path keeps the /api/ segment of the base address instead of replacing it.
        Assert.Equal("http://care.test/api/auth/authenticate", loginSent.Uri.ToString());
        Assert.Equal(("access-token", "-120", "Parent", "application/json"),
            (loginSent.Headers["Authorization"], loginSent.Headers["X-Timezone-Offset"], loginSent.Headers["User-Type"], loginSent.Headers["Accept"]));
        Assert.Equal("""{"username":"ana","password":"secret"}""", loginSent.Body);
        // A refresh sends the refresh token as Authorization, and its body is an empty JSON
        // object.
        Assert.Equal(("refresh-token", "{}"), (refreshSent.Headers["Authorization"], refreshSent.Body));
        Assert.False(userSent.Headers.ContainsKey("Authorization"));
        Assert.Null(userSent.Body);
    }

    /// <summary>
    /// The error name is read from the body's errorName field, or, when the body is not JSON, it is
    /// the whole body.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.BadRequest, """{"errorName":"AlreadyActive","message":"x"}""", "AlreadyActive")]
    [InlineData(HttpStatusCode.Conflict, "not json", "not json")]
    public async Task NonSuccessReplyBecomesApiExceptionNamedFromItsBody(HttpStatusCode status, string body, string errorName)
    {
        _connector.Handler.Reply(status, body);

        var ex = await Assert.ThrowsAsync<ApiException>(() => new UserClient(_connector).VerifyAccountEmailAsync(new VerifyAccountEmailRequest("a@b.c")));

        // ServerMessage is the raw body, and RequestPath is the path relative to the base address,
        // without /api.
        Assert.Equal((ApiErrorType.HttpStatus, (HttpStatusCode?)status, body, errorName, "POST", "/users/verify-account-email"),
            (ex.ErrorType, ex.StatusCode, ex.ServerMessage, ex.ErrorName, ex.HttpMethod, ex.RequestPath));
    }

    [Fact]
    public async Task LostConnectionIsNetworkAndNullBodyIsFatal()
    {
        // The first call meets a thrown HttpRequestException and maps to Network. The second
        // receives a literal null body and maps to Fatal.
        _connector.Handler.Fail(new HttpRequestException("unreachable")).Reply(HttpStatusCode.OK, "null");
        var lessons = new LessonClient(_connector);

        Assert.Equal(ApiErrorType.Network, (await Assert.ThrowsAsync<ApiException>(() => lessons.GetAssignedLessonsAsync())).ErrorType);
        Assert.Equal(ApiErrorType.Fatal, (await Assert.ThrowsAsync<ApiException>(() => lessons.GetAssignedLessonsAsync())).ErrorType);
    }

    [Fact]
    public async Task RequestOrClientTimeoutRaisesResponseTimedOut()
    {
        // The first call gets a server 408; the second hangs until the connector's 100 ms timeout
        // cancels it. Both become Timeout and raise ResponseTimedOut.
        _connector.Handler.Reply(HttpStatusCode.RequestTimeout).Hang();
        _connector.RequestTimeout = TimeSpan.FromMilliseconds(100);
        var timedOut = new List<ApiTimeoutResponse>();
        _connector.ResponseTimedOut += (_, e) => timedOut.Add(e);

        var ex = await Assert.ThrowsAsync<ApiException>(() => new LessonClient(_connector).GetAssignedLessonsAsync());
        var clientEx = await Assert.ThrowsAsync<ApiException>(() => new LessonClient(_connector).GetAssignedLessonsAsync());

        Assert.Equal((ApiErrorType.Timeout, ApiErrorType.Timeout), (ex.ErrorType, clientEx.ErrorType));
        // Neither timeout is retried, so IsRetrying is false.
        Assert.Equal((HttpMethod.Get, "/lessons/assigned", false), (timedOut[0].Method, timedOut[0].Path, timedOut[0].IsRetrying));
        Assert.Equal(2, timedOut.Count);
    }

    [Fact]
    public async Task UnauthorizedReAuthenticatesAndRetriesWithTheNewToken()
    {
        // A 401 followed by a 200: the connector re-authenticates once and repeats the request
        // with the token that AttemptReAuthentication sets.
        _connector.Handler.Reply(HttpStatusCode.Unauthorized).Reply(HttpStatusCode.OK);

        await new NotificationClient(_connector).MarkReadAsync(ObjectId.Parse(Id));

        Assert.Equal(1, _connector.ReAuthentications);
        Assert.Equal(["access-token", "renewed-token"], _connector.Handler.Sent.Select(s => s.Headers["Authorization"]));
        // The reply that no one reads is released, so its connection goes back to the pool.
        await Assert.ThrowsAsync<ObjectDisposedException>(() => _connector.Handler.Replied[1].Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData("/notifications/unread", 2, 1, "Failed to get a new valid auth token")]
    [InlineData(CareApiAuthEndpoints.Login, 1, 0, "TokenExpired")]
    [InlineData(CareApiAuthEndpoints.RefreshToken, 1, 0, "TokenExpired")]
    public async Task UnauthorizedIsThrownAfterOneRetryOrAtOnceOnTheAuthPaths(string path, int sent, int reAuthentications, string errorName)
    {
        // Two 401 replies are queued. On an ordinary path the connector retries once and then
        // throws its own error name. On the login and refresh paths it does not re-authenticate,
        // and the server's TokenExpired reaches the caller.
        _connector.Handler.Reply(HttpStatusCode.Unauthorized, """{"errorName":"TokenExpired"}""").Reply(HttpStatusCode.Unauthorized, """{"errorName":"TokenExpired"}""");

        var ex = await Assert.ThrowsAsync<ApiException>(() => _connector.PostAsync(path, EmptyRequest.Instance));

        Assert.Equal((HttpStatusCode.Unauthorized, errorName), (ex.StatusCode!.Value, ex.ErrorName));
        Assert.Equal((sent, reAuthentications), (_connector.Handler.Sent.Count, _connector.ReAuthentications));
    }

    [Fact]
    public async Task JsonConvertersWriteAndReadTheWireFormat()
    {
        var id = ObjectId.Parse(Id);
        // createdAt has no zone and updatedAt ends in Z; both must come back as UTC.
        var entryJson = $$"""
            {"id":"{{Id}}","ownerId":"{{Id}}","createdAt":"2024-05-01T10:00:00","updatedAt":"2024-05-02T08:30:00Z",
             "content":{"title":"t","files":["{{Id}}"],"tags":[]},"sharedWith":["{{Id}}"],"entryStatus":"saved",
             "templateFeedback":{"templateId":"{{Id}}","templateType":"checkin","promptResponses":[{"selectedValues":[2,0]}]},
             "commentCount":1,"fileUrls":[{"id":"{{Id}}","url":null,"type":"video"}]}
            """;
        // One reply for the create, then the same entry JSON for each of the two reads.
        _connector.Handler.Reply(HttpStatusCode.OK, $$"""{"id":"{{Id}}"}""").Reply(HttpStatusCode.OK, entryJson).Reply(HttpStatusCode.OK, entryJson);
        var journal = new JournalClient(_connector);

        await journal.CreateJournalEntryAsync(new JournalEntryCreateRequest
        {
            Id = id, CreatedAt = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), Title = "t", Status = "saved", Files = [], SharedWith = [], Tags = [],
            TemplateFeedback = new TemplateFeedback { TemplateId = id, TemplateType = TemplateType.Journal, PromptResponses = [new PromptResponse([2, 0])] }
        });
        var entry = await journal.GetJournalAsync(id);
        var again = await journal.GetJournalAsync(id);

        // The CreatedAt value is written with Z, and a Body that was never set is written as null.
        // Replace removes the raw literal's line breaks so it matches the compact body that was
        // sent.
        Assert.Equal($$$"""
            {"id":"{{{Id}}}","createdAt":"2024-05-01T10:00:00Z","title":"t","body":null,"status":"saved","files":[],"sharedWith":[],"tags":[],
            "templateFeedback":{"templateId":"{{{Id}}}","templateType":"suggestion","promptResponses":[{"selectedValues":[2,0]}]}}
            """.Replace("\n", ""), _connector.Handler.Sent[0].Body);
        Assert.Equal((id, DateTimeKind.Utc, DateTimeKind.Utc, JournalEntryStatus.Saved, TemplateType.CheckIn, CareFileType.Video),
            (entry.Id, entry.CreatedAt.Kind, entry.UpdatedAt.Kind, entry.EntryStatus, entry.TemplateFeedback!.TemplateType, entry.FileUrls[0].Type!.Value));
        // A createdAt with no zone is read as that wall time in UTC, not shifted by the
        // connector's UTC+2 zone.
        Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), entry.CreatedAt);
        Assert.Equal([id], entry.SharedWith);
        Assert.Equal([2, 0], entry.TemplateFeedback.PromptResponses[0].SelectedValues);
        // Two reads of the same JSON must give equal Content and TemplateFeedback values.
        Assert.Equal((entry.Content, entry.TemplateFeedback), (again.Content, again.TemplateFeedback));
    }
}
