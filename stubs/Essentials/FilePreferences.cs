// Stands in for the phone's shared preferences: key-value pairs per shared name, kept in a JSON file.
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace StandIn.Essentials;

public sealed class FilePreferences(string path) : IPreferences
{
    private readonly JsonFile<Dictionary<string, Dictionary<string, JsonElement>>> _file = new(path);

    public bool ContainsKey(string key, string? sharedName = null) =>
        _file.Read(all => all.TryGetValue(sharedName ?? "", out var values) && values.ContainsKey(key));

    public void Remove(string key, string? sharedName = null) =>
        _file.Write(all => all.GetValueOrDefault(sharedName ?? "")?.Remove(key));

    public void Clear(string? sharedName = null) =>
        _file.Write(all => all.Remove(sharedName ?? ""));

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        if (value is null)
        {
            Remove(key, sharedName);
            return;
        }

        _file.Write(all =>
        {
            if (!all.TryGetValue(sharedName ?? "", out var values))
            {
                all[sharedName ?? ""] = values = [];
            }

            // Stores any value System.Text.Json can serialize, where MAUI's Preferences throws
            // NotSupportedException for types outside its short supported list.
            values[key] = JsonSerializer.SerializeToElement(value);
        });
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        _file.Read(all => all.TryGetValue(sharedName ?? "", out var values) && values.TryGetValue(key, out var value)
            ? value.Deserialize<T>()!
            : defaultValue);
}
