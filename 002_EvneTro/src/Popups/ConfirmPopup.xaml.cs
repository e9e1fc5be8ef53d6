using DevExpress.Maui.Controls;

namespace EvneTro.Popups;

public partial class ConfirmPopup : DXPopup
{
    public ConfirmPopup()
    {
        // Takes no model. A popup built by PopupManager gets its BindingContext afterwards.
        InitializeComponent();
    }
}
