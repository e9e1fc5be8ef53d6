/*
 * Holds the login form's email-or-username, password and error text, and exposes CanSubmitLogin,
 * which the generated notifications refresh whenever either credential changes. LoginAsync clears
 * the error and passes the current credentials to the supplied authentication service, while Reset
 * and ClearPasswordField wipe fields afterwards.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using IxtaTra.Client.Requests;
using EvneTro.Models;
using EvneTro.Services;

namespace EvneTro.ViewModels.Login;

public partial class LoginViewModel : ObservableObject
{
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanSubmitLogin))]
    private string _emailOrUsername = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanSubmitLogin))]
    private string _password = string.Empty;

    [ObservableProperty] private string _errorMessage = string.Empty;

    /// <summary>
    /// Both fields must be non-empty; a null assigned through a setter makes the comparison false
    /// instead of throwing.
    /// </summary>
    public bool CanSubmitLogin => EmailOrUsername?.Length > 0 && Password?.Length > 0;

    public Task<LoginResult> LoginAsync(IAuthenticationService authenticationService)
    {
        ErrorMessage = string.Empty;

        return authenticationService.LoginAsync(new LoginRequest(EmailOrUsername, Password));
    }

    public void Reset()
    {
        ErrorMessage = string.Empty;
        Password = string.Empty;
        EmailOrUsername = string.Empty;
    }

    public void ClearPasswordField()
    {
        ErrorMessage = string.Empty;
        Password = string.Empty;
    }

    /// <summary>
    /// Any password edit clears the shown error, and Reset or ClearPasswordField also trigger this
    /// when Password actually changes.
    /// </summary>
    partial void OnPasswordChanged(string value) => ErrorMessage = string.Empty;
}
