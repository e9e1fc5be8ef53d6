/*
 * A XAML-backed loading indicator that keeps LoadingIndicator's behavior and loads its layout from
 * compiled markup.
 */
using EvneTro.Controls;
using EvneTro.ViewModels;
using Microsoft.Maui.Controls.Xaml;

namespace EvneTro.Pages.Journal.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MediaEncodingIndicator : LoadingIndicator
  {
    public MediaEncodingIndicator()
      {
        InitializeComponent();
      }
  }
