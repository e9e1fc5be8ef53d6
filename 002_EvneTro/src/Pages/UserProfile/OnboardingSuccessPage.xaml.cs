using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

public partial class OnboardingSuccessPage : ContentPage
{
    public OnboardingSuccessPage(OnboardingSuccessPageModel model)
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the model passed in.
        BindingContext = model;
    }
}
