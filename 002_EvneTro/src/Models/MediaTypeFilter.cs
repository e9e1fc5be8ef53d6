/*
 * Bit flags for media kinds; Image | Video equals 3, which selects both.
 */
namespace EvneTro.Models
{
	[Flags]
    public enum MediaTypeFilter
    {
        Image = 1,
        Video = 2
	}
}
