using EvneTro.Constants;
using EvneTro.Controls;
using Microsoft.Maui.Controls;

namespace EvneTro.Views
{
    /// <summary>
    /// A custom notification dot image for displaying alert indicators.
    /// </summary>
    public partial class NotificationDotImage : Image
    {
        /// <summary>
        /// The icon, size and colour of the dot are all set in the XAML.
        /// </summary>
        public NotificationDotImage()
        {
            InitializeComponent();
        }
    }
}
