/*
 * Holds a placeholder app key and an options dictionary with one entry, useProvidedScreenId, set
 * to true.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class PendoConfig
{
    public const string AppKey =
        "YOUR_PENDO_APP_KEY";

    public static Dictionary<string, object> Options { get; } = new Dictionary<string, object>
    {
        { "useProvidedScreenId", true }
    };
}
