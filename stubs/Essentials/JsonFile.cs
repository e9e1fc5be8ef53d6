// Stands in for the phone's flash storage behind preferences and secure storage: a value saved as JSON after every change.
using System.Text.Json;

namespace StandIn.Essentials;

internal sealed class JsonFile<T>(string path) where T : new()
{
    private readonly object _gate = new();
    private readonly T _value = File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) ?? new T() : new T();

    public TResult Read<TResult>(Func<T, TResult> read)
    {
        lock (_gate)
        {
            return read(_value);
        }
    }

    public void Write(Action<T> change)
    {
        lock (_gate)
        {
            change(_value);
            File.WriteAllText(path, JsonSerializer.Serialize(_value));
        }
    }
}
