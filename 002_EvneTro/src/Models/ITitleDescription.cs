/*
 * Exposes a read-only title and description pair used across models.
 */
namespace EvneTro.Models
{
    public interface ITitleDescription
    {
        string Title { get; }

        string Description { get; }
    }
}
