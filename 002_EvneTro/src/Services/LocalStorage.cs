/*
 * Persists typed key-value settings as JSON text in one SQLite table and serves every read from an
 * in-memory ConcurrentDictionary, so Get and ContainsKey do not touch the database. The
 * constructor opens the connection, creates the table if needed and loads every row into the
 * dictionary. After that, Set, Remove and Clear change the dictionary and the table together under
 * one lock. The database password lives in secure storage; when none is found, existing database
 * files are deleted and a fresh random password is generated and saved.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Text.Json;
using IxtaTra.Client.Converters;
using Microsoft.Data.Sqlite;
using Microsoft.Maui.Storage;

namespace EvneTro.Services;

/// <summary>
/// This class handles basic key-value storage on a local sqlite db to keep the synchronous api of <see cref="Preferences" />
/// </summary>
[ExcludeFromCodeCoverage(Justification = "Private persistent storage.")]
public class LocalStorage : ILocalStorage
{
    /// <summary>
    /// Shared options for every stored value. Changing a converter or the camelCase naming changes
    /// how existing JSON is read back, and a value that no longer parses falls back to the caller's
    /// default.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonSerializerOptions = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        Converters =
        {
            new ObjectIdJsonConverter(),
            new JsonEnumMemberStringEnumConverter(),
            new SequenceEquatableImmutableListConverterFactory(),
            new UtcDateTimeJsonConverter(),
        },
    };

    /// <summary>
    /// Exposes the same options so other code can serialize values in exactly the format this store
    /// reads.
    /// </summary>
    internal static JsonSerializerOptions JsonSerializerOptions => _jsonSerializerOptions;

    private readonly SqliteConnection _connection;
    /// <summary>
    /// Guards writes so the cache and the table change as one step and no two writers use the
    /// shared connection at once; reads skip the lock and rely on the concurrent dictionary.
    /// </summary>
    private readonly object _syncRoot = new();
    private readonly ConcurrentDictionary<string, string> _preferences = new();

    /// <summary>
    /// Runs synchronously, blocking on secure storage and disk I/O. The order matters: the table
    /// must exist before ReadAllPreferences selects from it.
    /// </summary>
    public LocalStorage(ISecureStorage secureStorage)
    {
        _connection = CreateDbConnection(secureStorage);
        _connection.Open();
        EnsureCreated();
        ReadAllPreferences();
    }

    public bool ContainsKey(string key)
    {
        return _preferences.ContainsKey(key);
    }

    public void Remove(string key)
    {
        lock (_syncRoot)
        {
            // The cache is updated first; removing a missing key changes nothing in either place.
            _preferences.Remove(key, out _);

            using var command = _connection.CreateCommand();
            command.CommandText = "DELETE FROM preferences WHERE id = $id";
            command.Parameters.AddWithValue("$id", key);
            command.ExecuteNonQuery();
        }
    }

    public void Clear()
    {
        lock (_syncRoot)
        {
            // synchronously clearing preferences
            _preferences.Clear();

            using var command = _connection.CreateCommand();
            command.CommandText = "DELETE FROM preferences";
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Serializes value once and stores that same string in both places, so a later Get
    /// deserializes exactly what was written to disk.
    /// </summary>
    public void Set<T>(string key, T value)
    {
        lock (_syncRoot)
        {
            // synchronously updating preferences
            var serializedValue = Serialize(value);
            _preferences[key] = serializedValue;

            using var command = _connection.CreateCommand();
            // Upsert on the primary key: a new key inserts a row and an existing key overwrites
            // its value, so a key never has two rows.
            command.CommandText =
                "INSERT INTO preferences (id, value) VALUES ($id, $value) ON CONFLICT(id) DO UPDATE SET value = excluded.value";
            command.Parameters.AddWithValue("$id", key);
            command.Parameters.AddWithValue("$value", serializedValue);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Returns defaultValue when the key is absent or its stored JSON fails to deserialize as T.
    /// Stored JSON null for a reference type yields null, not defaultValue.
    /// </summary>
    public T? Get<T>(string key, T? defaultValue)
    {
        if (_preferences.TryGetValue(key, out var serializedValue))
        {
            return Deserialize(serializedValue, defaultValue);
        }

        return defaultValue;
    }

    private void ReadAllPreferences()
    {
        using var command = _connection.CreateCommand();
        command.CommandText = "SELECT id, value FROM preferences";

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var key = reader.GetString(0);
            var serializedValue = reader.GetString(1);
            _preferences[key] = serializedValue;
        }
    }

    private void EnsureCreated()
    {
        using var command = _connection.CreateCommand();
        command.CommandText = "CREATE TABLE IF NOT EXISTS preferences (id TEXT PRIMARY KEY, value TEXT)";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Any exception, including a shape mismatch after a stored type changed, is swallowed and
    /// turned into defaultValue.
    /// </summary>
    private static T? Deserialize<T>(string value, T? defaultValue)
    {
        try
        {
            return JsonSerializer.Deserialize<T>(value, _jsonSerializerOptions);
        }
        catch
        {
            return defaultValue;
        }
    }

    private static string Serialize<T>(T value)
    {
        return JsonSerializer.Serialize(value, _jsonSerializerOptions);
    }

    private static SqliteConnection CreateDbConnection(ISecureStorage secureStorage)
    {
        // A missing password means the old database is discarded. Every file matching
        // local-storage.* in the data folder is deleted, including the database and any files
        // beside it with that prefix, and all stored settings are lost.
        if (!TryGetDatabasePassword(secureStorage, "local-storage-dbkey", out var password))
        {
            // Clear any existing database
            ClearDatabaseFiles("local-storage.*");

            // Create a new database password
            password = CreateDatabasePassword(secureStorage, "local-storage-dbkey");
        }

        var databasePath = GetDatabasePath();

        var connectionString = new SqliteConnectionStringBuilder
        {
            DataSource = databasePath,
            Password = password,
        }.ToString();

        return new SqliteConnection(connectionString);
    }

    private static bool TryGetDatabasePassword(
        ISecureStorage secureStorage,
        string passwordKey,
        out string password
    )
    {
        // Blocks on the async secure-storage call; null and empty both count as no password.
        password = secureStorage.GetAsync(passwordKey).GetAwaiter().GetResult();
        return !string.IsNullOrEmpty(password);
    }

    private static void ClearDatabaseFiles(string pattern)
    {
        // Searches only the top level of the local application data folder, the same folder
        // GetDatabasePath uses.
        foreach (
            var file in Directory.EnumerateFiles(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                pattern,
                SearchOption.TopDirectoryOnly
            )
        )
        {
            try
            {
                // A file that cannot be deleted is skipped and the loop moves on.
                File.Delete(file);
            }
            catch
            {
            }
        }
    }

    private static string CreateDatabasePassword(
        ISecureStorage secureStorage,
        string passwordKey
    )
    {
        // The AES instance serves only as a random key source: its key bytes, 256 bits by default
        // and 44 Base64 characters, become the password text.
        using var aes = Aes.Create();
        aes.GenerateKey();
        var base64Password = Convert.ToBase64String(aes.Key);
        // Saved before returning so the next start finds it and reopens the same database instead
        // of wiping it.
        secureStorage.SetAsync(passwordKey, base64Password).GetAwaiter().GetResult();
        return base64Password;
    }

    private static string GetDatabasePath()
    {
        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "local-storage.db"
        );
    }
}
