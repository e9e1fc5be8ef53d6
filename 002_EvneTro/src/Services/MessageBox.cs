using EvneTro.I18n;

namespace EvneTro.Services;

/// <summary>
/// Shows a plain alert on the current window's page.
/// </summary>
public sealed class MessageBox
{
    public static MessageBox Default { get; } = new();

    public Task ShowMessage(string message, string title)
    {
        var page = Application.Current?.Windows.FirstOrDefault()?.Page;
        return page?.DisplayAlertAsync(title, message, Texts.Ok) ?? Task.CompletedTask;
    }
}
