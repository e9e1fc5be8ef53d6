/*
 * Lets the user pick media from a gallery or capture it with the camera, and rejects any file
 * larger than 500 MB. Each picker or camera is started through an activity-result launcher, and
 * the result is delivered through a TaskCompletionSource that a callback completes. The public
 * pick and capture methods turn every failure into a Sentry report, an error toast and an empty
 * result. Local media records are kept both in the database and in a concurrent in-memory cache
 * keyed by id. Creating a record also enqueues a deferred upload job, and removing one enqueues a
 * cancel job; both use the same trigger id for that file.
 */
using System.Collections.Concurrent;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.Provider;
using AndroidX.Activity;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Core.Content;
using EvneTro.Constants;
using EvneTro.I18n;
using Microsoft.EntityFrameworkCore;
using Sentry;
using Uri = Android.Net.Uri;

namespace EvneTro.Services;

public class MediaManagerService(
    Microsoft.Maui.Dispatching.IDispatcher dispatcher,
    Sentry.IHub sentryHub,
    IToastService toastService,
    AutoMapper.IMapper mapper,
    IDeferredProcedures deferredProcedures,
    EvneTro.Data.IUnitOfWorkFactory<Data.CareDbContext> unitOfWorkFactory)
    : Java.Lang.Object, IMediaManagerService
{
    private readonly Sentry.IHub _sentryHub = sentryHub;
    private readonly IToastService _toastService = toastService;
    private readonly AutoMapper.IMapper _mapper = mapper;
    private readonly IDeferredProcedures _deferredProcedures = deferredProcedures;
    private readonly EvneTro.Data.IUnitOfWorkFactory<Data.CareDbContext> _unitOfWorkFactory = unitOfWorkFactory;
    /// <summary>
    /// Compared against the size in mebibytes from GetFileSize, so a file of exactly 500 MB passes.
    /// </summary>
    private const int _fileSizeLimitInMb = 500; //500 MB
    private const string _errorToastIcon = "\uE131";
    /// <summary>
    /// Equals the default typesFilter, and is used as a constant pattern in the MIME type switch.
    /// </summary>
    private const Models.MediaTypeFilter _allMediaTypes = Models.MediaTypeFilter.Image | Models.MediaTypeFilter.Video;
    /// <summary>
    /// Holds the same view model instances that callers hold, so UpdateLocalMediaAsync persists any
    /// changes callers made to them.
    /// </summary>
    private readonly ConcurrentDictionary<MongoDB.Bson.ObjectId, ViewModels.MediaViewModel> _storedMediaViewModels = new();

    public async Task<List<ViewModels.MediaViewModel>> PickMediaAsync(bool allowMultiple = true,
        Models.MediaTypeFilter typesFilter = Models.MediaTypeFilter.Image | Models.MediaTypeFilter.Video)
    {
        try
        {
            // If GetFileSize cannot read any single item, its exception lands in the catch and the
            // whole pick returns an empty list.
            var originalMediaCollection = await DoPickMediaAsync(allowMultiple, typesFilter);
            var mediaCollection = new List<ViewModels.MediaViewModel>();
            // A flag rather than a count, so one toast is shown no matter how many files were
            // dropped.
            var mediaExceededLimitFound = false;
            foreach (var media in originalMediaCollection)
            {
                if (GetFileSize(media.AssetIdentifier) <= _fileSizeLimitInMb)
                {
                    mediaCollection.Add(media);
                }
                else
                {
                    mediaExceededLimitFound = true;
                }
            }

            if (mediaExceededLimitFound)
            {
                _toastService.Show(Texts.FileExceededLimit, icon: _errorToastIcon);
            }

            return mediaCollection;
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
            _toastService.Show(Texts.GenericErrorMessage, icon: _errorToastIcon);
            return [];
        }
    }

    public async Task<ViewModels.MediaViewModel?> CaptureAsync(bool isRecording = false)
    {
        try
        {
            var capturedMedia = await DoCaptureAsync(isRecording);

            if (capturedMedia is not null)
            {
                if (GetFileSize(capturedMedia.AssetIdentifier) > _fileSizeLimitInMb)
                {
                    _toastService.Show(Texts.FileExceededLimit, icon: _errorToastIcon);
                    return null;
                }
                return capturedMedia;
            }
            return null;
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
            _toastService.Show(Texts.GenericErrorMessage, icon: _errorToastIcon);
            return null;
        }
    }

    private static Task<List<ViewModels.MediaViewModel>> DoPickMediaAsync(bool allowMultiple, Models.MediaTypeFilter typesFilter)
    {
        var tcs = new TaskCompletionSource<List<ViewModels.MediaViewModel>>();

        // Flag combinations other than the three listed ones, such as no flags, throw;
        // PickMediaAsync's catch turns that into a toast.
        string[] mimeTypes = typesFilter switch
        {
            _allMediaTypes => ["image/*", "video/*"],
            Models.MediaTypeFilter.Video => ["video/*"],
            Models.MediaTypeFilter.Image => ["image/*"],
            _ => throw new ArgumentOutOfRangeException(nameof(typesFilter), typesFilter, null)
        };
        var galleryPickerIntent = new Intent();
        galleryPickerIntent.SetType("image/* video/*");
        galleryPickerIntent.PutExtra(Intent.ExtraAllowMultiple, allowMultiple);
        // EXTRA_MIME_TYPES narrows the chooser to the types picked by the switch above.
        galleryPickerIntent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
        galleryPickerIntent.SetAction(Intent.ActionGetContent);

        var callback = new TaskCompletionSourcePickMediaActivityCallback(tcs);

        // When the current activity is not a ComponentActivity, the launcher is null and no picker
        // is started.
        var pickMediaLauncher = (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as ComponentActivity)?
            .ActivityResultRegistry.Register(
                "PickMedia",
                new ActivityResultContracts.StartActivityForResult(),
                callback);

        pickMediaLauncher?.Launch(galleryPickerIntent);

        // The task completes only through the callback that holds tcs.
        return tcs.Task;
    }

    private static Task<ViewModels.MediaViewModel?> DoCaptureAsync(bool isRecording)
    {
        var tcs = new TaskCompletionSource<ViewModels.MediaViewModel?>();

        var fileExtension = isRecording ? ".mp4" : ".jpg";
        var file = new Java.IO.File(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                $"{Guid.NewGuid()}{fileExtension}"));

        var appPackageName = Android.App.Application.Context.PackageName;
        // The authority must match a FileProvider the app declares; otherwise GetUriForFile
        // throws.
        var uriForFile = FileProvider.GetUriForFile(global::Android.App.Application.Context, $"{appPackageName}.fileprovider", file);
        var capturedMediaIntent = new Intent();
        var captureActionIntent = isRecording ? MediaStore.ActionVideoCapture : MediaStore.ActionImageCapture;
        // EXTRA_OUTPUT makes the camera app write the full result to the file URI.
        capturedMediaIntent.PutExtra(MediaStore.ExtraOutput, uriForFile);

        capturedMediaIntent.SetAction(captureActionIntent);

        var callback = new TaskCompletionSourceCaptureActivityCallback(tcs, uriForFile);

        var captureMediaLauncher = (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as ComponentActivity)?
            .ActivityResultRegistry.Register(
                "Capture",
                new ActivityResultContracts.StartActivityForResult(),
                callback);

        captureMediaLauncher?.Launch(capturedMediaIntent);

        return tcs.Task;
    }

    private static double GetFileSize(string? contentUri)
    {
        // Any failure, including having no current activity, is turned into
        // MediaFileNotFoundException.
        var uri = Uri.Parse(contentUri);
        try
        {
            using var assetFileDesc = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.ContentResolver?.OpenAssetFileDescriptor(uri, "r");
            if (assetFileDesc is null)
            {
                throw new MediaFileNotFoundException("File not found");
            }

            var lengthInBytes = assetFileDesc.Length;
            // Bytes are converted to mebibytes; for example, 734,003,200 bytes / 1,048,576 = 700,
            // which exceeds the limit.
            return lengthInBytes / (1024d * 1024);
        }
        catch (Exception)
        {
            throw new MediaFileNotFoundException("File not found");
        }
    }

    public async Task CreateLocalMediaAsync(ViewModels.MediaViewModel mediaViewModel, string containerTitle)
    {
        try
        {
            // These checks are inside the try, so bad input sets HasFatalError instead of throwing
            // to the caller.
            ArgumentNullException.ThrowIfNull(mediaViewModel);
            ArgumentNullException.ThrowIfNull(mediaViewModel.Uri, nameof(mediaViewModel.Uri));
            // The Uri is read as a file-system path here, and FileInfo.Length throws if the file
            // does not exist.
            var fileInfo = new System.IO.FileInfo(mediaViewModel.Uri);
            long totalBytes = fileInfo.Length;
            if (totalBytes == 0)
            {
                throw new FileNotFoundException("The file is empty.", mediaViewModel.Uri);
            }

            // For example, 10,000,000 bytes with a PartSize of 4,194,304 gives 2.38, which rounds
            // up to 3 parts.
            mediaViewModel.TotalParts = (int)Math.Ceiling((double)totalBytes / mediaViewModel.PartSize);
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
            mediaViewModel.HasFatalError = true;
            return;
        }

        // The view model is cached before it is saved, and any exceptions from this point on
        // propagate to the caller instead of being caught.
        _storedMediaViewModels[mediaViewModel.Id] = mediaViewModel;

        using var unitOfWork = _unitOfWorkFactory.Create();
        var entity = _mapper.Map<Data.Files.LocalMediaEntity>(mediaViewModel);
        unitOfWork.Add(entity);
        await unitOfWork.SaveChangesAsync();
        // IsStored is set only after the save succeeds.
        mediaViewModel.IsStored = true;

        var invocation = new UploadFileInvocation(entity.Id);
        var description = string.Format(Texts.UploadFileInvocationUserDescriptionFormat, containerTitle);
        _ = await _deferredProcedures.EnqueueAsync(
            [new InvocationTrigger(invocation, description, GetUploadInvocationId(entity.Id), null, null)]
        ).ConfigureAwait(false);
    }

    public async Task RemoveLocalMediaAsync(MongoDB.Bson.ObjectId id, string containerTitle)
    {
        // Uses the same trigger id as the upload job enqueued in CreateLocalMediaAsync.
        var invocation = new UploadFileInvocation(id, Cancel: true);
        var description = string.Format(Texts.UploadFileInvocationUserDescriptionFormat, containerTitle);
        _ = await _deferredProcedures.EnqueueAsync(
            [new InvocationTrigger(invocation, description, GetUploadInvocationId(id), null, null)]
        ).ConfigureAwait(false);
    }

    public async Task DeleteLocalMediaAsync(MongoDB.Bson.ObjectId id)
    {
        // The cache entry is dropped first, so it is gone even if the database delete fails.
        _ = _storedMediaViewModels.TryRemove(id, out var _);
        using var unitOfWork = _unitOfWorkFactory.Create();
        // A stub carrying only the key is removed, so no read happens before the delete.
        var entity = new Data.Files.LocalMediaEntity { Id = id, Uri = string.Empty };
        try
        {
            unitOfWork.Remove(entity);
            await unitOfWork.SaveChangesAsync();
        }
        catch (Microsoft.EntityFrameworkCore.DbUpdateConcurrencyException)
        {
            _sentryHub.CaptureException(new InvalidOperationException("The local media entity to be deleted was not found."));
        }
    }

    public async Task UpdateLocalMediaAsync(MongoDB.Bson.ObjectId id)
    {
        // Only cached view models can be written back; the whole row is replaced with the current
        // state of the cached instance.
        if (!_storedMediaViewModels.TryGetValue(id, out var media))
        {
            _sentryHub.CaptureException(new InvalidOperationException("The media view model is not found."));
            return;
        }

        using var unitOfWork = _unitOfWorkFactory.Create();
        var entity = _mapper.Map<Data.Files.LocalMediaEntity>(media);
        unitOfWork.Update(entity);
        await unitOfWork.SaveChangesAsync();
    }

    public async Task<ViewModels.MediaViewModel?> GetLocalMediaAsync(MongoDB.Bson.ObjectId id)
    {
        try
        {
            if (_storedMediaViewModels.TryGetValue(id, out var media))
            {
                return media;
            }
            using var unitOfWork = _unitOfWorkFactory.Create();
            var entity = await unitOfWork.ReadAsync(db => db.Query<Data.Files.LocalMediaEntity>().FirstOrDefaultAsync(media => media.Id == id));
            // If another caller cached this id in the meantime, GetOrAdd returns that existing
            // instance, keeping one shared instance per id.
            return entity is null ? null : _storedMediaViewModels.GetOrAdd(id, _mapper.Map<ViewModels.MediaViewModel>(entity));
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
            return null;
        }
    }

    private static string GetUploadInvocationId(MongoDB.Bson.ObjectId fileId)
    {
        // For example, "file-<id>-upload"; create and remove both derive the same id from this.
        return $"file-{fileId}-upload";
    }
}

/// <summary>
/// Thrown by GetFileSize when a size cannot be read.
/// </summary>
internal class MediaFileNotFoundException : Exception
{
    public MediaFileNotFoundException(string message) : base(message)
    {
    }
}
