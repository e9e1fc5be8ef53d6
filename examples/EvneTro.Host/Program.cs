// Does the Android host's part for EvneTro on this machine: it starts the device stand-ins and their main thread, the
// application (MauiProgram.CreateMauiApp) and MainActivity's lifecycle, then prints each page shown with its texts and each alert.
// Usage: dotnet run --project examples/EvneTro.Host [-- dataFolder]; Ctrl+C stops it.
using System.Text;
using System.Text.Json.Nodes;
using Android.Runtime;
using DevExpress.Maui.Controls;
using EvneTro;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Sentry.Maui;
using StandIn;
using StandIn.Essentials;

// Sets up the device through DeviceStandIns, with the optional first argument as the data folder.
var device = DeviceStandIns.Install(args.ElementAtOrDefault(0));
var stopped = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) =>
{
    // Cancelling the default stop keeps the process running, so the loop below ends on its own.
    e.Cancel = true;
    stopped.TrySetResult();
};

// IntPtr.Zero with DoNotTransfer creates the application without a Java handle behind it.
var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
// Start-up, the activity lifecycle and the first print all run through the device's main-thread
// dispatcher.
await device.Dispatcher.InvokeAsync(() =>
{
    application.OnCreate();

    var activity = new MainActivity();
    activity.PerformCreate(null);
    activity.PerformResume();

    // The first window's page must be a Shell, or this cast throws.
    var shell = (Shell)Application.Current!.Windows[0].Page!;
    // Each later navigation is printed through the dispatcher, after the first print below.
    shell.Navigated += (_, _) => device.Dispatcher.Dispatch(() => Print(shell.CurrentPage));
    Print(shell.CurrentPage);
});

var reports = (SentryEnvelopes)application.Services.GetRequiredService<SentryMauiOptions>().Transport!;
var printedAlerts = new HashSet<AlertDialogShown>();
while (!stopped.Task.IsCompleted)
{
    lock (SystemUi.Alerts)
    {
        // HashSet.Add returns true only the first time, so each alert is printed once, although
        // the list keeps all of them.
        foreach (var alert in SystemUi.Alerts.Where(printedAlerts.Add))
        {
            Console.WriteLine($"Alert: {alert.Title}: {alert.Message}");
        }
    }

    while (device.Dispatcher.Faults.TryDequeue(out var fault))
    {
        Console.WriteLine($"Unhandled on the main thread: {fault}");
    }

    while (reports.Sent.TryDequeue(out var envelope))
    {
        using var buffer = new MemoryStream();
        await envelope.SerializeAsync(buffer, null);
        // Only lines starting with '{' are parsed as JSON, and each exception value in them is
        // printed.
        foreach (var line in Encoding.UTF8.GetString(buffer.ToArray()).Split('\n').Where(l => l.StartsWith('{')))
        {
            foreach (var exception in JsonNode.Parse(line)?["exception"]?["values"]?.AsArray() ?? [])
            {
                Console.WriteLine($"Reported to Sentry: {exception?["type"]}: {exception?["value"]}");
            }
        }
    }

    // Polls every 500 ms and wakes at once when Ctrl+C completes stopped.
    await Task.WhenAny(stopped.Task, Task.Delay(500));
}

static void Print(Page page)
{
    Console.WriteLine($"Page: {page.GetType().Name}");
    foreach (var text in Texts(page).Distinct())
    {
        Console.WriteLine($"  {text}");
    }
}

static IEnumerable<string> Texts(IVisualTreeElement element)
{
    // A hidden element or a hidden bottom sheet contributes no text, and neither do its children.
    if (element is VisualElement { IsVisible: false } or BottomSheet { State: BottomSheetState.Hidden })
    {
        yield break;
    }

    // Reflection reads these properties from any control that has them, and only non-empty strings
    // count.
    foreach (var name in (string[])["Title", "Text", "LabelText", "PlaceholderText"])
    {
        if (element.GetType().GetProperty(name)?.GetValue(element) is string { Length: > 0 } text)
        {
            yield return text;
        }
    }

    if (element is Label { FormattedText: { } formatted })
    {
        yield return string.Concat(formatted.Spans.Select(s => s.Text));
    }

    foreach (var text in element.GetVisualChildren().SelectMany(Texts))
    {
        yield return text;
    }
}
