// Stands in for the Pendo plugin's service interface.
namespace PendoMAUIPlugin;

public interface IPendoService
{
    void Setup(string appKey, IDictionary<string, object>? options = null);

    void StartSession(string? visitorId, string? accountId, IDictionary<string, object>? visitorData, IDictionary<string, object>? accountData);

    void EndSession();
}
