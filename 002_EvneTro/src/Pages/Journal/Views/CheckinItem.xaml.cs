using EvneTro.Controls;
using EvneTro.ViewModels;
using Microsoft.Maui.Controls;
namespace EvneTro.Pages.Journal.Views;

#if ANDROID || IOS
[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
#endif
public partial class CheckinItem : ViewBase
{
    public static readonly BindableProperty IsJournalSharedProperty = BindableProperty.Create(nameof(IsJournalShared), typeof(bool), typeof(CheckinItem),
                                                                                              propertyChanged: OnIsJournalShared_Changed);

    public bool IsJournalShared
    {
        get => (bool)GetValue(IsJournalSharedProperty);
        set => SetValue(IsJournalSharedProperty, value);
    }

    public CheckinItem()
    {
        InitializeComponent();
    }

    private static void OnIsJournalShared_Changed(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (bindable.BindingContext is CheckinItemViewModel context)
        {
            context.IsShared = (bool)newvalue;
        }
    }
}
