// Stands in for Nalu.Maui.Navigation: what a page model hears when its page is entered, appears, disappears or is about to be left.
namespace Nalu;

public interface IEnteringAware
{
    ValueTask OnEnteringAsync();
}

public interface IEnteringAware<TIntent>
{
    ValueTask OnEnteringAsync(TIntent intent);
}

public interface IAppearingAware
{
    ValueTask OnAppearingAsync();
}

public interface IAppearingAware<TIntent>
{
    ValueTask OnAppearingAsync(TIntent intent);
}

public interface IDisappearingAware
{
    ValueTask OnDisappearingAsync();
}

public interface ILeavingGuard
{
    ValueTask<bool> CanLeaveAsync();
}
