using Microsoft.Maui.Handlers;

namespace EvneTro.Handlers;

/// <summary>
/// Editors draw no border of their own: the surrounding view styles the box.
/// </summary>
public static class PatchedEditorMappings
{
    public static void MapBorder(IEditorHandler handler, IEditor editor)
    {
    }
}
