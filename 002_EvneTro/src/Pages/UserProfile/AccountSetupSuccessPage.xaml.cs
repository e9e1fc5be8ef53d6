/*
 * Builds the XAML-defined page and binds it to the page model passed to its constructor.
 */
using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile
{
    public partial class AccountSetupSuccessPage : ContentPage
    {
        public AccountSetupSuccessPage(AccountSetupSuccessPageModel vm)
        {
            InitializeComponent();
            // Bindings declared in the XAML read their values from this model.
            BindingContext = vm;
        }
    }
}
