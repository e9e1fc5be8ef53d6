/*
 * Encodes a media item's asset through the encoding service, picking video encoding for video and
 * image encoding for every other type, including null. The resulting URI is written back to the
 * view model, and the outcome is reported as an EncodingResult. IsEncoding is set for the whole
 * attempt and cleared in the finally block on every path after the guard.
 */
using EvneTro.Services;
using Sentry;

namespace EvneTro.ViewModels;

public static class EncodingServiceExtensions
{
    public static async Task<EncodingResult> TryEncodeMediaAsync(
        this IEncodingService encodingService,
        IToastService toastService,
        Sentry.IHub sentryHub,
        MediaViewModel mediaViewModel
    )
    {
        // A null or empty identifier fails at once, before IsEncoding is touched.
        if (string.IsNullOrEmpty(mediaViewModel.AssetIdentifier))
        {
            return EncodingResult.Failed;
        }

        var originalFileName = mediaViewModel.AssetIdentifier;
        var cancellationToken = mediaViewModel.EncodingCancellationToken;

        mediaViewModel.IsEncoding = true;

        try
        {
            mediaViewModel.Uri = mediaViewModel.Type == MediaType.Video
                ? await encodingService.EncodeVideoAsync(originalFileName, cancellationToken)
                : await encodingService.EncodeImageAsync(originalFileName, cancellationToken);

            return EncodingResult.Done;
        }
        catch (OperationCanceledException)
        {
            // Cancellation marks a fatal error like other failures, but it is neither sent to
            // Sentry nor shown as a toast.
            mediaViewModel.HasFatalError = true;
            return EncodingResult.Cancelled;
        }
        catch (Exception exception)
        {
            mediaViewModel.HasFatalError = true;
            sentryHub.CaptureException(exception);
            toastService.Show(I18n.Texts.GenericErrorMessage, icon: "\uE131");
            return EncodingResult.Failed;
        }
        finally
        {
            mediaViewModel.IsEncoding = false;
        }
    }
}
