using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

public partial class EditProfilePage : ContentPage
{
    public EditProfilePage(EditProfilePageModel model)
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the model passed in.
        BindingContext = model;
    }
}
