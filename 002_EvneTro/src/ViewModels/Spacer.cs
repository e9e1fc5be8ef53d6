/*
 * A plain mutable width and height pair with no change notification.
 */
namespace EvneTro.ViewModels
{
    public sealed class Spacer
    {
        public double Width { get; set; }

        public double Height { get; set; }
    }
}
