/*
 * Backs a password setup or change form. Each edit to the new password recomputes five rule checks
 * for live feedback. CanTrySetupPassword combines those checks with a non-empty confirmation and,
 * when CheckForCurrentPassword is on, a non-empty current password. Changing any of the three
 * fields clears the error messages tied to it, so stale errors disappear as the user types.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using EvneTro.Core.Extensions;

namespace EvneTro.ViewModels;

public sealed partial class PasswordViewModel : ObservableObject
{
    /// <summary>
    /// Every rule check listed here reads Password, so each needs a change notification or its
    /// indicator would keep showing the previous result.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanTrySetupPassword))]
    [NotifyPropertyChangedFor(nameof(PasswordLengthChecked))]
    [NotifyPropertyChangedFor(nameof(PasswordUppercaseCharsChecked))]
    [NotifyPropertyChangedFor(nameof(PasswordLowercaseCharsChecked))]
    [NotifyPropertyChangedFor(nameof(PasswordDigitsChecked))]
    [NotifyPropertyChangedFor(nameof(PasswordSymbolsChecked))]
    private string _password = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanTrySetupPassword))]
    private string _confirmPassword = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanTrySetupPassword))]
    private string _currentPassword = string.Empty;

    [ObservableProperty] private string _currentPasswordErrorMessage = string.Empty;

    [ObservableProperty] private string _newPasswordErrorMessage = string.Empty;

    [ObservableProperty] private string _confirmNewPasswordErrorMessage = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanTrySetupPassword))]
    private bool _checkForCurrentPassword = false;

    /// <summary>
    /// Length counts UTF-16 chars, so "Abcdef1!" with 8 chars passes.
    /// </summary>
    public bool PasswordLengthChecked => Password.Length >= 8;

    public bool PasswordUppercaseCharsChecked => Password.Any(char.IsUpper);

    public bool PasswordLowercaseCharsChecked => Password.Any(char.IsLower);

    public bool PasswordDigitsChecked => Password.Any(char.IsDigit);

    public bool PasswordSymbolsChecked => Password.ContainsPasswordSymbols();

    /// <summary>
    /// For example, "abc1!" fails the length and uppercase rules, so this stays false whatever the
    /// other fields hold. When CheckForCurrentPassword is false, CurrentPassword is ignored.
    /// </summary>
    public bool CanTrySetupPassword
        => PasswordLengthChecked && PasswordUppercaseCharsChecked && PasswordLowercaseCharsChecked
                                 && PasswordDigitsChecked && PasswordSymbolsChecked
                                 && !string.IsNullOrEmpty(ConfirmPassword)
                                 && (!CheckForCurrentPassword || !string.IsNullOrEmpty(CurrentPassword));

    /// <summary>
    /// A new password clears both new-password errors; the current-password error is left to
    /// OnCurrentPasswordChanged.
    /// </summary>
    partial void OnPasswordChanged(string value)
    {
        NewPasswordErrorMessage = string.Empty;
        ConfirmNewPasswordErrorMessage = string.Empty;
    }

    partial void OnConfirmPasswordChanged(string value)
    {
        NewPasswordErrorMessage = string.Empty;
        ConfirmNewPasswordErrorMessage = string.Empty;
    }

    partial void OnCurrentPasswordChanged(string value) => CurrentPasswordErrorMessage = string.Empty;
}
