using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

public partial class ForgotPasswordPage : ContentPage
{
    public ForgotPasswordPage(ForgotPasswordPageModel model)
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the model passed in.
        BindingContext = model;
    }
}
