// Stands in for Firebase.Messaging.FirebaseMessaging (Xamarin.Firebase.Messaging): the registration token that the push service gives this install.
using System.Security.Cryptography;

namespace Firebase.Messaging;

public sealed class FirebaseMessaging
{
    private readonly object _gate = new();
    private string? _token;

    public static FirebaseMessaging Instance { get; } = new();

    /// <summary>The current token; null until one is asked for, and after DeleteToken.</summary>
    public string? Token => _token;

    internal event Action<string>? NewToken;

    public Task DeleteToken()
    {
        lock (_gate)
        {
            _token = null;
        }

        return Task.CompletedTask;
    }

    /// <summary>The push service replaces the token, as it does from time to time.</summary>
    public string RotateToken()
    {
        string token;
        lock (_gate)
        {
            _token = token = CreateToken();
        }

        NewToken?.Invoke(token);
        return token;
    }

    internal string GetToken()
    {
        lock (_gate)
        {
            if (_token is not null)
            {
                return _token;
            }
        }

        return RotateToken();
    }

    private static string CreateToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(96)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
