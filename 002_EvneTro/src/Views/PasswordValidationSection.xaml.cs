/*
 * Code-behind for a Grid view whose children are defined in its XAML markup.
 */
using Microsoft.Maui.Controls;
namespace EvneTro.Views {
    
    
    public partial class PasswordValidationSection : global::Microsoft.Maui.Controls.Grid {
        
        public PasswordValidationSection() {
            // Builds the markup-defined children, so they exist before anything else uses them.
            this.InitializeComponent();
        }
    }
}
