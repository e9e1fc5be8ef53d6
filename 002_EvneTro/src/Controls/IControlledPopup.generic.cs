/*
 * Adds a view model to the popup contract. The out modifier makes the interface covariant in
 * TViewModel.
 */
namespace EvneTro.Controls;

public interface IControlledPopup<out TViewModel> : IControlledPopup
{
    TViewModel ViewModel { get; }
}
