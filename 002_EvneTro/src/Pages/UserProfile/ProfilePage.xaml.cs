using EvneTro.Controls;
using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

public partial class ProfilePage : MainContentPage
{
    public ProfilePage(ProfilePageModel model)
    {
        // Set before InitializeComponent, so the XAML loads with its model already in place.
        BindingContext = model;
        InitializeComponent();
    }
}
