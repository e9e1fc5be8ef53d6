/*
 * Key names for local storage. nameof makes Environment and JournalSyncDate equal to their own
 * member names.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class LocalStorageKeys
{
    public const string Environment = nameof(Environment);
    public const string LoginIdKey = "LoginId";
    public const string LoginStateKey = "LoginState";
    public const string JournalSyncDate = nameof(JournalSyncDate);
}
