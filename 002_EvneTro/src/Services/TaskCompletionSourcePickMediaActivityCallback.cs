/*
 * Turns a media picker's result into a list of MediaViewModel and completes the
 * TaskCompletionSource with it. A single pick comes from Data, and several come from ClipData. The
 * MIME type that the content resolver gives for each URI decides Image, Video or Unknown, and each
 * item gets a new ObjectId. A result that is not an ActivityResult, or that carries no URIs,
 * yields an empty list. Exceptions fault the task.
 */
using AndroidX.Activity.Result;
using EvneTro.ViewModels;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;
using MongoDB.Bson;

namespace EvneTro.Services
{
    public class TaskCompletionSourcePickMediaActivityCallback : Java.Lang.Object, IActivityResultCallback
    {
        private readonly TaskCompletionSource<List<MediaViewModel>> _tcs;

        public TaskCompletionSourcePickMediaActivityCallback(TaskCompletionSource<List<MediaViewModel>> tcs)
        {
            _tcs = tcs;
        }

        public void OnActivityResult(Java.Lang.Object result)
        {
            try
            {
                // The result code is not checked. A result whose Data intent is null, or holds
                // neither a URI nor ClipData, completes with an empty list.
                if (result is ActivityResult activityResult)
                {
                    var resolver = Platform.CurrentActivity?.ContentResolver;
                    var mediaList = new List<MediaViewModel>();
                    var media = activityResult.Data;

                    // Data alone is one pick. A picker may also set Data to the first of several
                    // picks in ClipData, so ClipData, when present, gives them all.
                    if (media?.Data != null && media.ClipData == null)
                    {
                        var contentUri = media.Data;
                        // With no current activity the resolver is null, so the type is empty and
                        // the item is marked Unknown.
                        var mimeType = resolver?.GetType(contentUri) ?? string.Empty;
                        MediaType mediaType = mimeType.StartsWith("image/") ? MediaType.Image : mimeType.StartsWith("video/") ? MediaType.Video : MediaType.Unknown;
                        var fileResult = new MediaViewModel
                        {
                            Id = ObjectId.GenerateNewId(),
                            Type = mediaType,
                            AssetIdentifier = contentUri.ToString()
                        };

                        mediaList.Add(fileResult);
                    }
                    else
                    {
                        var clipData = media?.ClipData;

                        if (clipData != null)
                        {
                            // Items keep the picker's order. Each URI is classified by its own
                            // MIME type, so a mixed selection can hold both images and videos.
                            for (int i = 0; i < clipData.ItemCount; i++)
                            {
                                var contentUri = clipData.GetItemAt(i).Uri;
                            
                                var mimeType = resolver?.GetType(contentUri) ?? string.Empty;
                                MediaType mediaType = mimeType.StartsWith("image/") ? MediaType.Image : mimeType.StartsWith("video/") ? MediaType.Video : MediaType.Unknown;
                                var fileResult = new MediaViewModel
                                {
                                    Id = ObjectId.GenerateNewId(),
                                    Type = mediaType,
                                    AssetIdentifier = contentUri.ToString()
                                };
                            
                                mediaList.Add(fileResult);
                            }
                        }
                    }

                    // SetResult throws if the task was already completed. The catch then calls
                    // TrySetException, which has no effect on a completed task.
                    _tcs.SetResult(mediaList);
                }
                else
                {
                    _tcs.SetResult(new List<MediaViewModel>());
                }
            }
            catch (System.Exception ex)
            {
                _tcs.TrySetException(ex);
            }
        }
    }
}
