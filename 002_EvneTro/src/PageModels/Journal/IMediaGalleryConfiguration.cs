/*
 * Tells a media gallery whether its items may be deleted.
 */
namespace EvneTro.PageModels.Journal;

public interface IMediaGalleryConfiguration
{
    bool IsMediaDeleteEnabled { get; }
}
