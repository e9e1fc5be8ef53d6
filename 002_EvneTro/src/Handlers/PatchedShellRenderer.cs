using Microsoft.Maui.Handlers;

namespace EvneTro.Handlers;

/// <summary>
/// The shell's handler. This platform has no native shell to patch, so it creates none, as MAUI's own handlers here.
/// </summary>
public class PatchedShellRenderer() : ElementHandler<Shell, object>(ElementMapper)
{
    protected override object CreatePlatformElement() => throw new PlatformNotSupportedException("No native shell on this platform.");
}
