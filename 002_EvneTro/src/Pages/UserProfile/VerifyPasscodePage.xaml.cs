using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

public partial class VerifyPasscodePage : ContentPage
{
    public VerifyPasscodePage(VerifyPasscodePageModel model)
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the model passed in.
        BindingContext = model;
    }
}
