// Stands in for the Pendo plugin's factory, which picks the platform's service.
namespace PendoMAUIPlugin;

public static class PendoServiceFactory
{
    public static IPendoService CreatePendoService() => new PendoService();
}
