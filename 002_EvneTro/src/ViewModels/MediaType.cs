namespace EvneTro.ViewModels;

/// <summary>
/// Unknown is a picked file whose MIME type is neither image nor video.
/// </summary>
public enum MediaType
{
    Unknown,

    Image,

    Video
}
