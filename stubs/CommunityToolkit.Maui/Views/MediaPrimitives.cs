// Stands in for CommunityToolkit.Maui.Core.Primitives: the player states and the player's event arguments.
namespace CommunityToolkit.Maui.Core.Primitives;

public enum MediaElementState
{
    None,
    Opening,
    Buffering,
    Playing,
    Paused,
    Stopped,
    Failed,
}

public sealed class MediaFailedEventArgs(string errorMessage) : EventArgs
{
    public string ErrorMessage { get; } = errorMessage;
}

public sealed class MediaPositionChangedEventArgs(TimeSpan position) : EventArgs
{
    public TimeSpan Position { get; } = position;
}
