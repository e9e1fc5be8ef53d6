using DevExpress.Maui.Editors;
using Microsoft.Maui.Handlers;

namespace EvneTro.Handlers;

/// <summary>
/// The combo box's handler, which names the box to screen readers by its label. This platform has no native box, so
/// it creates none, as MAUI's own handlers here.
/// </summary>
public class CrComboBoxEditAccessibilityHandler() : ViewHandler<ComboBoxEdit, object>(ViewMapper)
{
    protected override object CreatePlatformView() => throw new PlatformNotSupportedException("No native combo box on this platform.");
}
