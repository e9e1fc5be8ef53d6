// Stands in for the phone's secure storage (the Android keystore): key-value pairs kept in a JSON file.
using Microsoft.Maui.Storage;

namespace StandIn.Essentials;

public sealed class FileSecureStorage(string path) : ISecureStorage
{
    private readonly JsonFile<Dictionary<string, string>> _file = new(path);

    public Task<string?> GetAsync(string key) => Task.FromResult(_file.Read(all => all.GetValueOrDefault(key)));

    public Task SetAsync(string key, string value)
    {
        ArgumentNullException.ThrowIfNull(value);
        _file.Write(all => all[key] = value);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        var removed = false;
        _file.Write(all => removed = all.Remove(key));
        return removed;
    }

    public void RemoveAll() => _file.Write(all => all.Clear());
}
