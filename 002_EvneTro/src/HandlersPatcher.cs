/*
 * Registers custom handlers and changes MAUI's global property mappers at startup: label line
 * height, padding and font features, hiding the soft keyboard on tap, the shell renderer, the
 * passcode entry, editor borders and combo box accessibility. The mapper changes are static, so
 * they apply to every control of those types created afterwards. The label mappings depend on the
 * order of their calls.
 */
using System.Diagnostics.CodeAnalysis;
using EvneTro.Controls.Passcode;
using EvneTro.Handlers;
using DevExpress.Maui.Editors;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;

namespace EvneTro;

[ExcludeFromCodeCoverage]
public static class HandlersPatcher
{
    /// <summary>
    /// Passed to ConfigureMauiHandlers in the host builder.
    /// </summary>
    public static void ConfigureHandlers(IMauiHandlersCollection handlers)
    {
        Apply(handlers);
    }

    private static void Apply(IMauiHandlersCollection handlers)
    {
        PatchLabelHandler();
        PatchHideSoftInputOnTapped();
        PatchShellRenderer(handlers);
        PatchPasscodeEntryHandler(handlers);
        PatchEditorHandler();
        PatchComboBoxEditHandler(handlers);
    }

    private static void PatchComboBoxEditHandler(IMauiHandlersCollection handlers)
    {
        handlers.AddHandler<ComboBoxEdit, CrComboBoxEditAccessibilityHandler>();
    }

    private static void PatchShellRenderer(IMauiHandlersCollection handlers)
    {
        // Replaces the handler MAUI uses for Shell with PatchedShellRenderer.
        handlers.AddHandler<Microsoft.Maui.Controls.Shell, PatchedShellRenderer>();
    }

    private static void PatchLabelHandler()
    {
        // Add creates a new mapper key for the attached LineHeightMultiplier property, so a change
        // to that property runs MapLineHeightMultiplier.
        LabelHandler.Mapper.Add(Controls.LabelExtras.LineHeightMultiplierProperty.PropertyName,
            PatchedLabelMappings.MapLineHeightMultiplier);

        // We need to manually patch the font, line height and padding from the contemporary mappings because those
        // will be lost by the replaced Padding handler.
        LabelHandler.Mapper.AppendToMapping<ILabel, ILabelHandler>("Font",
            PatchedLabelMappings.MapLineHeightMultiplier);

        // MAUI bug - replace the Padding handler because a label's padding doesn't take font ascender into account
        // See: https://stackoverflow.com/questions/75331124/maui-label-padding-is-visible-when-background-color-is-specified
        LabelHandler.Mapper.ReplaceMapping<ILabel, ILabelHandler>(nameof(Microsoft.Maui.Controls.Label.Padding),
            PatchedLabelMappings.MapPadding);

        // This is appended rather than replaced, so MapFontFeature runs after any mapping already
        // under the FontFeature key.
        LabelHandler.Mapper.AppendToMapping<ILabel, ILabelHandler>(Controls.LabelExtras.FontFeatureProperty.PropertyName,
            PatchedLabelMappings.MapFontFeature);
    }

    private static void PatchPasscodeEntryHandler(IMauiHandlersCollection handlers)
    {
        handlers.AddHandler<PasscodeEntry, PasscodeEntryHandler>();
    }

    private static void PatchHideSoftInputOnTapped()
    {
        // This does not work with global gesture interception from DXToolbar.
        // See: https://github.com/dotnet/maui/issues/12002
        PageHandler.Mapper.ReplaceMapping<Microsoft.Maui.Controls.ContentPage, IPageHandler>(
            nameof(Microsoft.Maui.Controls.ContentPage.HideSoftInputOnTapped),
            HideSoftInputOnTapHandlerMappings.MapHideSoftInputOnTapped);

        // Entry, Editor and SearchBar use the same MapInputIsFocused for IsFocused, so a focus
        // change on any of these inputs goes through the same hide-on-tap logic as the page
        // mapping above.
        EntryHandler.Mapper.ReplaceMapping<Microsoft.Maui.Controls.Entry, IEntryHandler>(
            nameof(Microsoft.Maui.Controls.Entry.IsFocused),
            HideSoftInputOnTapHandlerMappings.MapInputIsFocused);

        EditorHandler.Mapper.ReplaceMapping<Microsoft.Maui.Controls.Editor, IEditorHandler>(
            nameof(Microsoft.Maui.Controls.Editor.IsFocused),
            HideSoftInputOnTapHandlerMappings.MapInputIsFocused);

        SearchBarHandler.Mapper.ReplaceMapping<Microsoft.Maui.Controls.SearchBar, ISearchBarHandler>(
            nameof(Microsoft.Maui.Controls.SearchBar.IsFocused),
            HideSoftInputOnTapHandlerMappings.MapInputIsFocused);
    }

    private static void PatchEditorHandler()
    {
        // AppendToMapping keeps the existing Border mapping and runs MapBorder after it.
        EditorHandler.Mapper.AppendToMapping<IEditor, IEditorHandler>("Border",
            PatchedEditorMappings.MapBorder);
    }
}
