/*
 * Page that binds to an injected page model and routes system back presses to that model's cancel
 * command.
 */
using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

public partial class VerifyEmailPage
{
    public VerifyEmailPage(VerifyEmailPageModel model)
    {
        InitializeComponent();
        
        BindingContext = model;
    }

    protected override bool OnBackButtonPressed()
    {
        ((VerifyEmailPageModel)BindingContext).CancelCommand.Execute(null);

        // Returning true marks the back press handled, so the default back navigation does not
        // also run.
        return true;
    }
}
