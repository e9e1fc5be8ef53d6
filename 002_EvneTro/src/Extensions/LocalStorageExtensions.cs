/*
 * Typed helpers over ILocalStorage. Flag enums are stored as a long, and the last-updated time
 * sits under one fixed key behind Task-returning methods that are already complete when returned.
 */
using EvneTro.Services;

namespace EvneTro.Extensions;

public static class LocalStorageExtensions
{
    private const string LastUpdatedTimeKey = "LastUpdatedTime";

    /// <summary>
    /// Flags are stored as their number, so any combination reads back whole.
    /// </summary>
    public static TEnum GetEnumFlags<TEnum>(this ILocalStorage localStorage, string key, TEnum defaultValue)
        where TEnum : struct, Enum
    {
        // Convert.ToInt64 turns the default into its number, and Enum.ToObject rebuilds the enum
        // from the stored long. For example, flags 1 and 4 are saved as 5 and read back as both.
        return (TEnum)Enum.ToObject(typeof(TEnum), localStorage.Get(key, Convert.ToInt64(defaultValue)));
    }

    public static void SetEnumFlags<TEnum>(this ILocalStorage localStorage, string key, TEnum value)
        where TEnum : struct, Enum
    {
        localStorage.Set(key, Convert.ToInt64(value));
    }

    public static Task<DateTime?> GetLastUpdatedTime(this ILocalStorage localStorage, CancellationToken cancellationToken = default)
    {
        // Null when no time was ever saved. The token is not consulted.
        return Task.FromResult(localStorage.Get<DateTime?>(LastUpdatedTimeKey, null));
    }

    public static Task SetLastUpdatedTime(this ILocalStorage localStorage, DateTime updatedTime, CancellationToken cancellationToken = default)
    {
        localStorage.Set(LastUpdatedTimeKey, updatedTime);
        return Task.CompletedTask;
    }
}
