/*
 * Completes a TaskCompletionSource when a camera capture activity returns. It wraps the content
 * URI supplied at construction into a MediaViewModel with a fresh ObjectId. Only the result code
 * is read from the returned object. Any result other than OK completes with null, and an exception
 * thrown while building the model faults the task.
 */
using Android.Net;
using AndroidX.Activity.Result;
using EvneTro.ViewModels;
using Java.Lang;
using MongoDB.Bson;
using Microsoft.Maui.ApplicationModel;

namespace EvneTro.Services
{
    public class TaskCompletionSourceCaptureActivityCallback : Java.Lang.Object, IActivityResultCallback
    {
        private readonly TaskCompletionSource<MediaViewModel> _tcs;
        private readonly Android.Net.Uri _contentUri;

        public TaskCompletionSourceCaptureActivityCallback(TaskCompletionSource<MediaViewModel> tcs, Android.Net.Uri contentUri)
        {
            _tcs = tcs;
            _contentUri = contentUri;
        }

        public void OnActivityResult(Java.Lang.Object result)
        {
            try
            {
                if (result is ActivityResult activityResult && activityResult.ResultCode == -1) //Result.Ok
                {
                    string mimeType = Platform.CurrentActivity?.ContentResolver?.GetType(_contentUri) ?? string.Empty;
                    // The MIME prefix decides the type: "video/mp4" gives Video, and an unresolved
                    // type (empty string) gives Unknown.
                    MediaType mediaType = mimeType.StartsWith("image/") ? MediaType.Image :  mimeType.StartsWith("video/") ? MediaType.Video : MediaType.Unknown;
                    var fileResult = new MediaViewModel
                    {
                        Id = ObjectId.GenerateNewId(),
                        Type = mediaType,
                        AssetIdentifier = _contentUri.ToString()
                    };

                    // TrySetResult keeps a repeated callback from throwing on an already completed
                    // task.
                    _tcs.TrySetResult(fileResult);
                }
                else
                {
                    // Cancellation and any other non-OK code complete with null, not with an
                    // exception.
                    _tcs.TrySetResult(null);
                }
            }
            catch (System.Exception ex)
            {
                _tcs.TrySetException(ex);
            }
        }
    }
}
