namespace EvneTro.I18n;

public static class TimeAgo
{
    /// <summary>
    /// Describes how long ago a UTC time was: "Just now", "5 minutes ago", "3 hours ago", "Yesterday",
    /// "4 days ago", then the local date.
    /// </summary>
    public static string ForUtcDate(DateTime utcDate)
    {
        var elapsed = DateTime.UtcNow - utcDate;
        return elapsed switch
        {
            { TotalMinutes: < 1 } => "Just now",
            { TotalHours: < 1 } => Plural((int)elapsed.TotalMinutes, "minute"),
            { TotalDays: < 1 } => Plural((int)elapsed.TotalHours, "hour"),
            { TotalDays: < 2 } => "Yesterday",
            { TotalDays: < 7 } => Plural((int)elapsed.TotalDays, "day"),
            _ => utcDate.ToLocalTime().ToString("d", CultureInfo.CurrentCulture)
        };
    }

    private static string Plural(int count, string unit) => count == 1 ? $"1 {unit} ago" : $"{count} {unit}s ago";
}
