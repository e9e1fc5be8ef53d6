/*
 * Tests LocalStorage, the key-value store in the encrypted SQLite file local-storage.db under the
 * test's data folder. Its password is kept in ISecureStorage. Opening the store again with the
 * same MemorySecureStorage reads the values back, while a fresh secure storage leaves the old file
 * unreadable and the store empty.
 */
using EvneTro.Extensions;
using EvneTro.PageModels.Login;
using EvneTro.Services;
using Microsoft.Data.Sqlite;
using MongoDB.Bson;

namespace EvneTro.Tests;

public class LocalStorageTests : DataFolder
{
    [Fact]
    public void ValuesSurviveReopeningTheEncryptedFile()
    {
        var secureStorage = new MemorySecureStorage();
        var id = ObjectId.GenerateNewId();
        var storage = new LocalStorage(secureStorage);
        storage.Set("LoginId", id);
        storage.Set("JournalSyncDate", new DateTime(2025, 3, 4, 5, 6, 7, DateTimeKind.Utc));
        storage.Set("Removed", 1);
        storage.Remove("Removed");

        var reopened = new LocalStorage(secureStorage);

        Assert.Equal(id, reopened.Get("LoginId", ObjectId.Empty));
        Assert.Equal(new DateTime(2025, 3, 4, 5, 6, 7, DateTimeKind.Utc), reopened.Get<DateTime?>("JournalSyncDate", null));
        Assert.False(reopened.ContainsKey("Removed"));
        // Reading a stored ObjectId as an int returns the supplied default, 7.
        Assert.Equal(7, reopened.Get("LoginId", 7));
    }

    /// <summary>
    /// Rows: nothing stored gives the default, Authenticated; a stored combination comes back
    /// whole; a stored None comes back as None, not as the default.
    /// </summary>
    [Theory]
    [InlineData(null, LoginState.Authenticated)]
    [InlineData(LoginState.Authenticated | LoginState.JournalEntriesRetrieved, LoginState.Authenticated | LoginState.JournalEntriesRetrieved)]
    [InlineData(LoginState.None, LoginState.None)]
    public void EnumFlagsReadBackWholeOrAsTheDefault(LoginState? stored, LoginState expected)
    {
        var storage = new LocalStorage(new MemorySecureStorage());
        if (stored is { } flags)
        {
            storage.SetEnumFlags("LoginState", flags);
        }

        Assert.Equal(expected, storage.GetEnumFlags("LoginState", LoginState.Authenticated));
    }

    [Fact]
    public void TheFileIsUnreadableWithoutItsPassword()
    {
        new LocalStorage(new MemorySecureStorage()).Set("LoginId", "someone");
        // Closes pooled connections so the raw connection below opens the file fresh.
        SqliteConnection.ClearAllPools();

        using var connection = new SqliteConnection($"Data Source={System.IO.Path.Combine(Path, "local-storage.db")}");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT count(*) FROM preferences";

        // Opening the file without the password succeeds; reading the table is what throws.
        Assert.Throws<SqliteException>(() => command.ExecuteScalar());
    }

    [Fact]
    public void ALostPasswordStartsAnEmptyStore()
    {
        new LocalStorage(new MemorySecureStorage()).Set("LoginId", "someone");
        SqliteConnection.ClearAllPools();

        // The new MemorySecureStorage holds no password, so the existing file can't be read and
        // the store starts empty.
        var storage = new LocalStorage(new MemorySecureStorage());

        Assert.False(storage.ContainsKey("LoginId"));
    }
}
