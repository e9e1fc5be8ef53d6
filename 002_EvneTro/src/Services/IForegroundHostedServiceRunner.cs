/*
 * Offers a single synchronous Start method with no arguments or result.
 */
namespace EvneTro.Services
{
    public interface IForegroundHostedServiceRunner
    {
        void Start();
    }
}
