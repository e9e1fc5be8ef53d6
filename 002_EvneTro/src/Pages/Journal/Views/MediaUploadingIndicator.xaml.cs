/*
 * An indicator built on the encoding indicator that adds its own compiled XAML.
 */
using EvneTro.Controls;
using EvneTro.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace EvneTro.Pages.Journal.Views;

[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class MediaUploadingIndicator : MediaEncodingIndicator
  {
    public MediaUploadingIndicator()
      {
        // This runs after the base constructor has already called the encoding indicator's
        // InitializeComponent.
        InitializeComponent();
      }
  }
