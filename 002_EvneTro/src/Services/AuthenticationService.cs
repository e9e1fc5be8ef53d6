using System.Net;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.User;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Responses.User;
using EvneTro.Constants;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.PageModels.Login;
using EvneTro.Pages;
using Microsoft.Extensions.DependencyInjection;

namespace EvneTro.Services;

/// <summary>
/// The signed-in user is kept in secure storage next to the tokens, so a restart without network
/// still knows who is signed in.
/// </summary>
public sealed partial class AuthenticationService(
    IAuthClient authClient,
    IUserClient userClient,
    ITokensService tokensService,
    ISecureStorage secureStorage,
    TimeProvider timeProvider,
    IHub sentryHub,
    IServiceProvider services
) : ObservableObject, IAuthenticationService
{
    /// <summary>
    /// Null until InitializeAsync finds a stored user or a login succeeds, and null again after
    /// Logout.
    /// </summary>
    [ObservableProperty] private CurrentUserInfo _currentUser = null!;

    [ObservableProperty] private IReadOnlyList<UserInfo> _associatedProviders = [];

    public async Task InitializeAsync()
    {
        // With no stored user, CurrentUser stays null.
        var json = await secureStorage.GetAsync(SecureStorageKeys.User);
        if (json is not null)
        {
            CurrentUser = JsonSerializer.Deserialize<CurrentUserInfo>(json)!;
        }
    }

    public async Task<LoginResult> LoginAsync(LoginRequest loginRequest, CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await authClient.LoginAsync(loginRequest, cancellationToken);
            // Tokens are stored before the user is fetched. If that fetch fails, the catch clears
            // them again, so no tokens are kept without a stored user.
            await tokensService.SetTokensAsync(response.AccessToken, response.RefreshToken);
            await UpdateUserInfoAsync(await authClient.GetUserInfoAsync(cancellationToken), cancellationToken);
            return LoginResult.Success;
        }
        catch (Exception ex)
        {
            // Clears on any failure, including a failed user-info fetch after the tokens were
            // stored.
            tokensService.ClearTokens();
            return MapError(ex, LoginResult.NetworkError, LoginResult.FatalError);
        }
    }

    public async Task<bool> ReauthenticateAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await authClient.RefreshTokenAsync(cancellationToken);
            // Only the access token is replaced; the stored refresh token stays.
            await tokensService.SetAuthTokenAsync(response.AccessToken);
            return true;
        }
        catch (Exception ex)
        {
            sentryHub.CaptureException(ex);
            // Only a 401 leads to the expired-session page. Network and other failures just return
            // false.
            if (ex is ApiException { StatusCode: HttpStatusCode.Unauthorized })
            {
                await ShowExpiredSessionAsync();
            }

            return false;
        }
    }

    /// <summary>
    /// A refused refresh asks for the password again, on one page however many calls fail.
    /// </summary>
    private Task ShowExpiredSessionAsync() =>
        Application.Current?.Dispatcher.DispatchAsync(() => Shell.Current?.CurrentPage is null or ExpiredSessionPage
            ? Task.CompletedTask
            : services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Push<ExpiredSessionPageModel>()))
        ?? Task.CompletedTask;

    public async Task<ForgotPasswordResult> ForgotPasswordAsync(string email, CancellationToken cancellationToken = default)
    {
        try
        {
            await authClient.ForgotPasswordAsync(new ForgotPasswordRequest(email), cancellationToken);
            return ForgotPasswordResult.Success;
        }
        catch (Exception ex)
        {
            return MapError(ex, ForgotPasswordResult.NetworkError, ForgotPasswordResult.FatalError);
        }
    }

    public async Task<ForgotPasswordVerifyResult> ForgotPasswordVerifyAsync(string verificationCode, ForgotPasswordVerifyRequest request,
        CancellationToken cancellationToken = default)
    {
        try
        {
            await authClient.ForgotPasswordVerifyAsync(verificationCode, request, cancellationToken);
            return ForgotPasswordVerifyResult.Success;
        }
        catch (Exception ex)
        {
            return MapError(ex, ForgotPasswordVerifyResult.NetworkError, ForgotPasswordVerifyResult.FatalError);
        }
    }

    public Task UpdateUserInfoAsync(UserInfoResponse user, CancellationToken cancellationToken = default)
    {
        // Null fields pass through the ! operators as null. ShouldUserBeOnboarded treats a null
        // Email like an empty one.
        return UpdateUserInfoAsync(new CurrentUserInfo
        {
            Id = user.Id,
            OrganizationId = user.OrganizationId,
            RetrievedAt = timeProvider.GetUtcNow(),
            FirstName = user.FirstName,
            LastName = user.LastName,
            FullName = user.FullName,
            AvatarUrl = user.Avatar?.Url,
            Username = user.Username!,
            Email = user.Email!,
            OrganizationName = user.Organization?.Name!,
            PhoneNumber = user.PhoneNumber!,
            Pronoun = user.Pronoun!,
            IsAccountActive = user.IsAccountActive,
            PushNotificationSettings = user.PushNotificationSettings
        }, cancellationToken);
    }

    public async Task UpdateUserInfoAsync(CurrentUserInfo userInfo, CancellationToken cancellationToken = default)
    {
        // Memory is updated first. If SetAsync fails, CurrentUser is already new while storage
        // still holds the old user.
        CurrentUser = userInfo;
        await secureStorage.SetAsync(SecureStorageKeys.User, JsonSerializer.Serialize(userInfo));
    }

    public async Task ReloadAssociatedProvidersAsync()
    {
        try
        {
            // Needs a signed-in user. A failure is reported and the previous list is kept.
            var providers = await userClient.GetAssociatedProvidersAsync(CurrentUser.Id);
            AssociatedProviders = providers.Select(p => new UserInfo
            {
                Id = p.Id,
                OrganizationId = p.OrganizationId,
                RetrievedAt = timeProvider.GetUtcNow(),
                FirstName = p.FirstName,
                LastName = p.LastName,
                FullName = p.FullName,
                AvatarUrl = p.Avatar?.Url
            }).ToList();
        }
        catch (Exception ex)
        {
            sentryHub.CaptureException(ex);
        }
    }

    public void Logout()
    {
        // Clears the tokens and the stored user before the in-memory state.
        tokensService.ClearTokens();
        secureStorage.Remove(SecureStorageKeys.User);
        CurrentUser = null!;
        AssociatedProviders = [];
    }

    /// <summary>
    /// Users who signed in with a username and have no email yet must add and verify one.
    /// </summary>
    public bool ShouldUserBeOnboarded()
    {
        // The ?. covers the time before any user is loaded, which also counts as needing
        // onboarding.
        return string.IsNullOrEmpty(CurrentUser?.Email);
    }

    /// <summary>
    /// The server names its errors after these results; network failures and timeouts are the
    /// network result, and anything else is fatal.
    /// </summary>
    internal static TResult MapError<TResult>(Exception exception, TResult networkError, TResult fatalError)
        where TResult : struct, Enum
    {
        // Network and timeout errors win whatever ErrorName says; non-API exceptions are fatal.
        // TryParse is case-sensitive here. It also accepts numbers such as "7", which IsDefined
        // rejects unless 7 is a defined member.
        return exception switch
        {
            ApiException { ErrorType: ApiErrorType.Network or ApiErrorType.Timeout } => networkError,
            ApiException apiException when Enum.TryParse<TResult>(apiException.ErrorName, out var result)
                                           && Enum.IsDefined(result) => result,
            _ => fatalError
        };
    }
}
