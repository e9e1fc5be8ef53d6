// Stands in for Sentry.Maui's options: the SDK options that UseSentry configures.
namespace Sentry.Maui;

public class SentryMauiOptions : SentryOptions
{
}
