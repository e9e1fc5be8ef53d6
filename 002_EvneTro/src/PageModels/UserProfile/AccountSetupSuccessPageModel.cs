using Nalu;

namespace EvneTro.PageModels.UserProfile;

/// <summary>
/// AccountSetupSuccessPage's name for the success page model that leads back to login.
/// </summary>
public sealed class AccountSetupSuccessPageModel(INavigationService navigationService)
    : ForgotPasswordSuccessPageModel(navigationService);
