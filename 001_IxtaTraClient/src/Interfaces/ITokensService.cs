/*
 * Contract for storing the auth and refresh tokens: initialize, set them, read each, and clear
 * them.
 */
using System.Threading.Tasks;

namespace IxtaTra.Client.Interfaces;

public interface ITokensService
{
    Task InitializeAsync();
    Task SetTokensAsync(string authToken, string refreshToken);
    Task SetAuthTokenAsync(string authToken);
    string GetAuthToken();
    string GetRefreshToken();
    void ClearTokens();
}
