/*
 * Encodes a video or an image from an asset URI, returning a string; both operations can be
 * cancelled.
 */
namespace EvneTro.Services
{
    public interface IEncodingService
    {
        Task<string> EncodeVideoAsync(string assetUri, CancellationToken cancellationToken);

        Task<string> EncodeImageAsync(string assetUri, CancellationToken cancellationToken);
    }
}
