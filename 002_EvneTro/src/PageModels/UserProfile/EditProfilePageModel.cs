/*
 * Backs a profile editing page. Fields are prefilled from the signed-in user, and each edit runs a
 * change handler that clears or sets an inline error. The save command is enabled only while
 * CanSave holds. Picking an avatar uploads the image, keeps the returned file id and saves the
 * whole profile straight away. While a save or upload runs, the leaving guard keeps the user on
 * the page.
 */
using System.Collections.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxtaTra.Client;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Responses.File;
using EvneTro.Extensions;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Services;
using EvneTro.ViewModels;
using EvneTro.Validators;
using Nalu;
using Sentry;

namespace EvneTro.PageModels.UserProfile;

public sealed partial class EditProfilePageModel : ObservableObject, ILeavingGuard
{
    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private bool _isNewAvatarLoading;

    [ObservableProperty]
    private string _newAvatarUrl;

    [ObservableProperty]
    private string _newAvatarId;

    /// <summary>
    /// Each field that notifies SaveCommand makes the command re-read CanSave when it changes; the
    /// pronoun choice takes no part in CanSave.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _firstName;

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _lastName;

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _email;

    [ObservableProperty]
    private int _selectedPronounIndex;

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _phoneNumber;

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _phoneNumberErrorMessage = string.Empty;

    private readonly IUserService _userService;
    private readonly IMediaManagerService _mediaManagerService;
    private readonly IPermissionsService _permissionsService;
    private readonly IEncodingService _encodingService;
    private readonly IToastService _toastService;
    private readonly IHub _sentry;
    private readonly IFileClient _fileClient;

    public IAuthenticationState AuthenticationState { get; }

    /// <summary>
    /// Example: a nine-digit phone number fails the length test and also sets
    /// PhoneNumberErrorMessage, so the command stays disabled until the tenth digit is typed.
    /// </summary>
    public bool CanSave =>
        !string.IsNullOrEmpty(FirstName) &&
        !string.IsNullOrEmpty(LastName) &&
        !string.IsNullOrEmpty(Email) &&
        EmailAddressValidator.IsValid(Email) &&
        // USA phone numbers have 10 digits.
        (string.IsNullOrEmpty(PhoneNumber) || PhoneNumber.Length == 10) &&
        string.IsNullOrEmpty(PhoneNumberErrorMessage);

    /// <summary>
    /// These are set to FieldRequired only by the blur commands, so an empty field shows no message
    /// until it loses focus.
    /// </summary>
    [ObservableProperty] private string _firstNameErrorMessage = string.Empty;
    [ObservableProperty] private string _lastNameErrorMessage = string.Empty;
    [ObservableProperty] private string _emailErrorMessage = string.Empty;
    
    /// <summary>
    /// Index 0 is null, so a user with no pronoun lands on it. IndexOf gives -1 for a pronoun not
    /// in the list, and SaveAsync sends null for both 0 and -1.
    /// </summary>
    public ImmutableArray<string> Pronouns { get; } =
        [null, Texts.SheHer, Texts.HeHim, Texts.TheyThem];

    public EditProfilePageModel(
        IAuthenticationService authenticationService, IUserService userService, IMediaManagerService mediaManagerService,
        IPermissionsService permissionsService, IEncodingService encodingService, IToastService toastService,
        IHub sentry, IFileClient fileClient
    )
    {
        // The authentication service is stored as the state interface it implements.
        AuthenticationState = authenticationService;
        _userService = userService;
        _mediaManagerService = mediaManagerService;
        _permissionsService = permissionsService;
        _encodingService = encodingService;
        _toastService = toastService;
        _sentry = sentry;
        _fileClient = fileClient;

        // A null user gives a null name.
        _firstName = authenticationService.CurrentUser?.FirstName;

        // The values are written to backing fields rather than properties, so the change handlers
        // do not run and no error message is set while the page opens.
        _lastName = authenticationService.CurrentUser?.LastName;

        _email = authenticationService.CurrentUser?.Email;

        _phoneNumber = authenticationService.CurrentUser?.PhoneNumber;
        _selectedPronounIndex = Pronouns.IndexOf(authenticationService.CurrentUser?.Pronoun);
    }

    partial void OnFirstNameChanged(string value)
    {
        if (!string.IsNullOrEmpty(value)) FirstNameErrorMessage = string.Empty;
    }

    partial void OnLastNameChanged(string value)
    {
        if (!string.IsNullOrEmpty(value)) LastNameErrorMessage = string.Empty;
    }

    partial void OnEmailChanged(string value)
    {
        // An empty address clears the error rather than setting one; the required message is left
        // to EmailBlur.
        if (string.IsNullOrEmpty(value) || EmailAddressValidator.IsValid(value))
        {
            EmailErrorMessage = string.Empty;
            return;
        }

        EmailErrorMessage = Texts.EmailAddressNotValid;
    }

    partial void OnPhoneNumberChanged(string value)
    {
        // Null, empty or ten-character values clear the error, and one to nine characters set it.
        // For example, "55512" sets it, and the tenth digit clears it again.
        if (value is null or { Length: 0 or 10 }) PhoneNumberErrorMessage = string.Empty;

        if (value?.Length is > 0 and < 10) PhoneNumberErrorMessage = Texts.PhoneNumberNotValid;
    }

    /// <summary>
    /// The blur commands only add the required message; the change handlers remove it once text is
    /// entered.
    /// </summary>
    [RelayCommand]
    private void FirstNameBlur()
    {
        if (string.IsNullOrEmpty(FirstName)) FirstNameErrorMessage = Texts.FieldRequired;
    }

    [RelayCommand]
    private void LastNameBlur()
    {
        if (string.IsNullOrEmpty(LastName)) LastNameErrorMessage = Texts.FieldRequired;
    }

    [RelayCommand]
    private void EmailBlur()
    {
        if (string.IsNullOrEmpty(Email)) EmailErrorMessage = Texts.FieldRequired;
    }

    [RelayCommand]
    private async Task UploadImage()
    {
        var hasPermission = await _permissionsService.EnsureMediaPermissionsAsync();
        if (!hasPermission) return;

        var images = await _mediaManagerService.PickMediaAsync(
            allowMultiple: false,
            typesFilter: MediaTypeFilter.Image
        );

        var image = images.FirstOrDefault();
        if (image == null) return;

        // The flag is raised before encoding, so the leaving guard blocks navigation through
        // encoding, upload and save.
        IsNewAvatarLoading = true;
        await _encodingService.TryEncodeMediaAsync(_toastService, _sentry, image);
        // The previous url and id are kept so a failure can put them back after the new image uri
        // has already been shown.
        var (savedAvatarUrl, savedAvatarId) = (NewAvatarUrl, NewAvatarId);
        NewAvatarUrl = image.Uri;
        var info = new FileUploadInfo(NewAvatarUrl, image.AssetIdentifier);

        try
        {
            var response = await _fileClient.UploadFileAsync(new FileUploadRequest([info]));
            NewAvatarId = response.Id.ToString();
            // SaveAsync is called as a method rather than through SaveCommand, so the new avatar
            // id is sent together with whatever the other fields hold at that moment.
            await SaveAsync();
        }
        catch (ApiException e)
        {
            _sentry.CaptureException(e);
            (NewAvatarUrl, NewAvatarId) = (savedAvatarUrl, savedAvatarId);
            _toastService.Show(Texts.FileUploadFailed);
        }
        catch (Exception e)
        {
            _sentry.CaptureException(e);
            (NewAvatarUrl, NewAvatarId) = (savedAvatarUrl, savedAvatarId);
            _toastService.Show(Texts.FileUploadFailed);
        }

        // Both exception handlers above fall through to here, so a failed upload or save still
        // clears the flag, and the avatar that was saved before is shown again.
        IsNewAvatarLoading = false;
    }


    [RelayCommand(CanExecute = nameof(CanSave))]
    private async Task SaveAsync()
    {
        // While IsLoading is true, CanLeaveAsync keeps the user on the page until the request
        // finishes.
        IsLoading = true;

        var result = await _userService.UpdateUserInfoAsync(new UpdateUserInfoRequest(
            FirstName, LastName, Email, NewAvatarId, PhoneNumber,
            SelectedPronounIndex > 0 ? Pronouns[SelectedPronounIndex] : null
        ));

        switch (result)
        {
            case UpdateUserInfoResult.UsedEmail:
                EmailErrorMessage = Texts.EmailAddressNotValid;
                break;

            // A rejected request or an unknown user is shown as a phone number error. Because that
            // message is part of CanSave, the command stays disabled until the phone number is
            // edited to an empty or ten-character value.
            case UpdateUserInfoResult.InvalidRequest:
            case UpdateUserInfoResult.UserNotFound:
                PhoneNumberErrorMessage = Texts.PhoneNumberNotValid;
                break;
        }

        IsLoading = false;
    }

    /// <summary>
    /// Returns false while a save or avatar upload is running and shows a toast telling the user to
    /// wait; otherwise it lets the user leave.
    /// </summary>
    public ValueTask<bool> CanLeaveAsync()
    {
        if (IsLoading || IsNewAvatarLoading)
        {
            _toastService.Show(Texts.WaitProfileEdit, icon: "\ue131");
            return ValueTask.FromResult(false);
        }

        return ValueTask.FromResult(true);
    }
}
