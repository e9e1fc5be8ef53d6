// Stands in for the care API server: login, tokens, account setup, onboarding, passwords and profiles.
using System.Text.RegularExpressions;
using static CareApi.CareApiServer;

namespace CareApi;

public static partial class AccountEndpoints
{
    public sealed record LoginBody(string? Username, string? Password);
    public sealed record EmailBody(string? Email);
    public sealed record EmailPasswordBody(string? Email, string? Password);
    public sealed record OnboardBody(string? Email, string? VerificationCode);
    public sealed record PasscodeBody(string? Email, string? Passcode);
    public sealed record ActivateBody(string? Email, string? VerificationCode, string? Password);
    public sealed record ChangePasswordBody(string? CurrentPassword, string? NewPassword);
    public sealed record ProfileBody(string? FirstName, string? LastName, string? Email, string? Avatar, string? PhoneNumber, string? Pronoun);

    [GeneratedRegex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$")]
    private static partial Regex EmailFormat();

    [GeneratedRegex(@"^\+?[0-9 ()-]{7,20}$")]
    private static partial Regex PhoneFormat();

    private static bool IsValidPassword(string? p) => p is { Length: >= 8 } && p.Any(char.IsLetter) && p.Any(char.IsDigit);

    public static object Info(User u, HttpContext context) => new
    {
        u.Id,
        u.OrganizationId,
        u.FirstName,
        u.LastName,
        FullName = $"{u.FirstName} {u.LastName}".Trim(),
        Avatar = u.AvatarFileId is null ? null : new { Id = u.AvatarFileId, Url = $"{context.BaseUrl()}/files/{u.AvatarFileId}" },
        u.Email,
        u.Username,
        Organization = new { Id = u.OrganizationId, Name = u.OrganizationName },
        u.PhoneNumber,
        u.Pronoun,
        u.IsAccountActive,
        u.PushNotificationSettings,
    };

    public static void Map(WebApplication app, RouteGroupBuilder authed, Store store)
    {
        app.MapPost("/auth/authenticate", (LoginBody body) =>
        {
            var user = store.Users.FirstOrDefault(u =>
                string.Equals(u.Username, body.Username, StringComparison.OrdinalIgnoreCase)
                || string.Equals(u.Email, body.Username, StringComparison.OrdinalIgnoreCase));
            if (user is null)
            {
                return Error(404, "InvalidUser", "No account has this username or email");
            }
            if (user.Role != "parent")
            {
                return Error(403, "NotParentEmail", "Only parent accounts can sign in here");
            }
            if (user.FailedLogins >= 5)
            {
                return Error(423, "AccountLocked", "Too many failed attempts");
            }
            if (!user.IsAccountActive || user.Password != body.Password)
            {
                user.FailedLogins++;
                return Error(401, "WrongCredentials", "Wrong username or password, or the account is not set up");
            }

            user.FailedLogins = 0;
            var (access, refresh) = store.IssueTokens(user.Id);
            return Results.Ok(new { AccessToken = access, RefreshToken = refresh });
        });

        app.MapPost("/auth/refresh-token", (HttpContext context) =>
            store.UserForRefreshToken(Token(context)) is { } user
                ? Results.Ok(new { AccessToken = store.IssueAccessToken(user.Id) })
                : Error(401, "InvalidRefreshToken", "Missing, unknown or expired refresh token"));

        authed.MapGet("/auth/authenticated-user-data", (HttpContext context) => Info(context.Caller(), context));

        app.MapPost("/auth/request-to-change-password", (EmailBody body) =>
        {
            if (body.Email is null || !EmailFormat().IsMatch(body.Email) || store.UserByEmail(body.Email) is not { } user)
            {
                return Error(400, "InvalidEmail", "No account has this email");
            }
            if (user.Role != "parent")
            {
                return Error(403, "InvalidRole", "Not a parent account");
            }
            if (!user.IsAccountActive)
            {
                return Error(403, "InactiveEmail", "The account is not active");
            }

            store.SendCode(store.ResetCodes, body.Email, user, "Password reset code");
            return Results.Ok();
        });

        app.MapPost("/auth/request-to-change-password/{code}/submit", (string code, EmailPasswordBody body) =>
        {
            if (store.UserByEmail(body.Email) is not { } user)
            {
                return Error(400, "InvalidEmail", "No account has this email");
            }
            if (!store.ResetCodes.TryGetValue(body.Email!, out var sent) || sent.Value != code)
            {
                return Error(400, "InvalidCode", "The code is not valid");
            }
            if (store.IsExpired(sent))
            {
                return Error(400, "ExpiredCode", "The code has expired");
            }
            if (!IsValidPassword(body.Password))
            {
                return Error(400, "InvalidPassword", "Passwords need 8 characters with a letter and a digit");
            }

            store.ResetCodes.Remove(body.Email!);
            (user.Password, user.FailedLogins) = (body.Password, 0);
            return Results.Ok();
        });

        app.MapPost("/users/verify-account-email", (EmailBody body) =>
        {
            if (body.Email is null || !EmailFormat().IsMatch(body.Email) || store.UserByEmail(body.Email) is not { } user)
            {
                return Error(400, "InvalidEmail", "No account has this email");
            }
            if (user.Role != "parent")
            {
                return Error(403, "NotParentEmail", "Not a parent account");
            }
            if (user.IsAccountActive)
            {
                return Error(409, "AlreadyActive", "The account is already set up");
            }

            store.SendCode(store.Passcodes, body.Email, user, "Account setup passcode");
            return Results.Ok();
        });

        authed.MapPost("/users/onboard", (OnboardBody body, HttpContext context) =>
        {
            if (body.Email is null || !EmailFormat().IsMatch(body.Email))
            {
                return Error(400, "EmailNotValid", "The email is not valid");
            }
            if (store.UserByEmail(body.Email) is { } other && other != context.Caller())
            {
                return Error(409, "EmailNotUnique", "Another account uses this email");
            }
            if (!string.IsNullOrEmpty(body.VerificationCode))
            {
                if (!store.Passcodes.TryGetValue(body.Email, out var sent) || sent.Value != body.VerificationCode)
                {
                    return Error(400, "InvalidPasscode", "The passcode is not valid");
                }
                if (store.IsExpired(sent))
                {
                    return Error(400, "ExpiredPasscode", "The passcode has expired");
                }

                store.Passcodes.Remove(body.Email);
                context.Caller().Email = body.Email;
                return Results.Ok();
            }

            store.SendCode(store.Passcodes, body.Email, context.Caller(), "Onboarding passcode", body.Email);
            return Results.Ok();
        });

        app.MapPost("/users/verify-account-passcode", (PasscodeBody body) =>
        {
            if (body.Email is null || !store.Passcodes.TryGetValue(body.Email, out var sent))
            {
                return Error(400, "InvalidPasscode", "No passcode was sent to this email");
            }

            var user = store.Users.First(u => u.Id == sent.UserId);
            if (user.Role != "parent")
            {
                return Error(403, "NotParentEmail", "Not a parent account");
            }
            if (user.IsAccountActive && sent.PendingEmail is null)
            {
                return Error(409, "AlreadyActive", "The account is already set up");
            }
            if (sent.Value != body.Passcode)
            {
                return Error(400, "InvalidPasscode", "The passcode is not valid");
            }

            return store.IsExpired(sent) ? Error(400, "Expired", "The passcode has expired") : Results.Ok();
        });

        app.MapPost("/users/activate-parent-account", (ActivateBody body) =>
        {
            if (body.Email is null || !store.Passcodes.TryGetValue(body.Email, out var sent))
            {
                return store.UserByEmail(body.Email) is { IsAccountActive: true }
                    ? Error(409, "AccountAlreadyActive", "The account is already set up")
                    : Error(400, "CodeInvalid", "No code was sent to this email");
            }

            var user = store.Users.First(u => u.Id == sent.UserId);
            if (user.Role != "parent")
            {
                return Error(403, "NotAParent", "Not a parent account");
            }
            if (user.IsAccountActive && sent.PendingEmail is null)
            {
                return Error(409, "AccountAlreadyActive", "The account is already set up");
            }
            if (sent.Value != body.VerificationCode)
            {
                return Error(400, "CodeInvalid", "The code is not valid");
            }
            if (store.IsExpired(sent))
            {
                return Error(400, "CodeExpired", "The code has expired");
            }
            if (!IsValidPassword(body.Password))
            {
                return Error(400, "InvalidPassword", "Passwords need 8 characters with a letter and a digit");
            }

            store.Passcodes.Remove(body.Email);
            (user.Password, user.IsAccountActive, user.Email) = (body.Password, true, sent.PendingEmail ?? user.Email);
            return Results.Ok();
        });

        authed.MapGet("/users/{userId}/associations", (string userId, HttpContext context) =>
            userId != context.Caller().Id
                ? Forbidden("User")
                : Results.Ok(store.Users.Where(u => context.Caller().AssociatedUserIds.Contains(u.Id)).Select(u => Info(u, context))));

        authed.MapPatch("/users", (ProfileBody body, HttpContext context) =>
        {
            var user = context.Caller();
            if (body.Email is not null && store.UserByEmail(body.Email) is { } other && other != user)
            {
                return Error(409, "UsedEmail", "Another account uses this email");
            }
            if (!string.IsNullOrEmpty(body.PhoneNumber) && !PhoneFormat().IsMatch(body.PhoneNumber))
            {
                return Error(400, "InvalidPhoneNumber", "The phone number is not valid");
            }
            if (!string.IsNullOrEmpty(body.PhoneNumber) && store.Users.Any(u => u != user && u.PhoneNumber == body.PhoneNumber))
            {
                return Error(409, "UsedPhoneNumber", "Another account uses this phone number");
            }
            if (!string.IsNullOrEmpty(body.Avatar) && !store.Files.ContainsKey(body.Avatar))
            {
                return NotFound("Avatar file");
            }

            (user.FirstName, user.LastName, user.PhoneNumber, user.Pronoun) = (body.FirstName, body.LastName, body.PhoneNumber, body.Pronoun);
            user.Email = body.Email ?? user.Email;
            user.AvatarFileId = string.IsNullOrEmpty(body.Avatar) ? user.AvatarFileId : body.Avatar;
            return Results.Ok(Info(user, context));
        });

        authed.MapPost("/users/{userId}/change-password", (string userId, ChangePasswordBody body, HttpContext context) =>
        {
            var user = context.Caller();
            if (userId != user.Id)
            {
                return Forbidden("User");
            }
            if (user.Password != body.CurrentPassword)
            {
                return Error(400, "InvalidOldPassword", "The current password is wrong");
            }
            if (!IsValidPassword(body.NewPassword))
            {
                return Error(400, "InvalidPassword", "Passwords need 8 characters with a letter and a digit");
            }

            user.Password = body.NewPassword;
            return Results.Ok();
        });

        authed.MapPatch("/users/push-notification-settings", (PushSettings body, HttpContext context) =>
        {
            context.Caller().PushNotificationSettings = body;
            return Info(context.Caller(), context);
        });
    }
}
