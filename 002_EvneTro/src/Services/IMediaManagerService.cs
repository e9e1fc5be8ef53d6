using System.Threading.Tasks;
using EvneTro.Models;
using EvneTro.ViewModels;
using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// Contract to handle any media manager activities such as picking media from the picker, capturing media from the camera using the hardware specific layer
/// and also handling IO activities with regards to the media such as creating it, deletion and retrieval
/// </summary>
public interface IMediaManagerService
{
    /// <summary>
    /// Defaults allow several picks of images and videos. Pass a single flag to restrict the type.
    /// </summary>
    Task<List<MediaViewModel>> PickMediaAsync(bool allowMultiple = true,
        MediaTypeFilter typesFilter = MediaTypeFilter.Image | MediaTypeFilter.Video);

    /// <summary>
    /// isRecording switches the camera from photo to video.
    /// </summary>
    public Task<MediaViewModel> CaptureAsync(bool isRecording = false);

    /// <summary>
    /// containerTitle groups media locally; use the same title when removing it.
    /// </summary>
    Task CreateLocalMediaAsync(MediaViewModel mediaViewModel, string containerTitle);

    Task RemoveLocalMediaAsync(ObjectId id, string containerTitle);

    /// <summary>
    /// Removes by id alone, unlike RemoveLocalMediaAsync, which also takes the container.
    /// </summary>
    Task DeleteLocalMediaAsync(ObjectId id);
    Task<MediaViewModel> GetLocalMediaAsync(ObjectId id);
}
