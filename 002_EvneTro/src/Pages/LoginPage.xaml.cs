/*
 * Builds the login view from XAML, binds it to the injected page model, and moves input focus to
 * the password field when this handler runs.
 */
using EvneTro.PageModels.Login;
namespace EvneTro.Pages;
public partial class LoginPage : ContentPage
{
        public LoginPage(LoginPageModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        void Username_OnCompleted(object sender, EventArgs e)
        {
            PasswordField.Focus();
        }
}
