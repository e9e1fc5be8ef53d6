/*
 * Gives each derived test class its own temporary data folder by pointing XDG_DATA_HOME at a fresh
 * temp directory for the life of the test, and restores the earlier value afterwards. It also
 * supplies a dictionary-backed ISecureStorage. Parallel test runs are turned off for the assembly
 * because the environment variable is shared by the whole process.
 */
using Microsoft.Maui.Storage;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvneTro.Tests;

/// <summary>
/// Points LocalApplicationData, where the app keeps its SQLite files, at a fresh folder per test.
/// </summary>
public abstract class DataFolder : IDisposable
{
    private readonly string? _previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

    protected DataFolder()
    {
        Path = Directory.CreateTempSubdirectory("evnetro-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path);
    }

    protected string Path { get; }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previous);
        // Pooled SQLite connections keep database files open, so the pools are emptied before the
        // folder is deleted.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(Path, recursive: true);
    }
}

internal sealed class MemorySecureStorage : ISecureStorage
{
    private readonly Dictionary<string, string> _values = [];

    public Task<string?> GetAsync(string key) => Task.FromResult(_values.GetValueOrDefault(key));

    public Task SetAsync(string key, string value)
    {
        ArgumentNullException.ThrowIfNull(value);
        _values[key] = value;
        return Task.CompletedTask;
    }

    public bool Remove(string key) => _values.Remove(key);

    public void RemoveAll() => _values.Clear();
}
