/*
 * Picks how a journal media item is shown: video items get the video template and everything else
 * gets the picture template.
 */
using System;
using EvneTro.Pages.Journal.Templates;
using EvneTro.ViewModels;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;

namespace EvneTro.Pages.Journal.Views;

public sealed class MediaTemplateSelector : DataTemplateSelector
  {
    #region overrides
    protected override DataTemplate OnSelectTemplate( object item, BindableObject container )
      {
        // Null items and anything that is not a video MediaViewModel fall through to the picture
        // template.
        if( item is MediaViewModel { Type: MediaType.Video } )
          {
            return VideoTemplate;
          }

        return PictureTemplate;
      }
    #endregion


    #region member variables
    /// <summary>
    /// Both templates are built once per selector, reused on every selection, and given the default
    /// weak-reference messenger.
    /// </summary>
    DataTemplate PictureTemplate { get; } = new PictureTemplate( WeakReferenceMessenger.Default );
    DataTemplate VideoTemplate { get; } = new VideoTemplate( WeakReferenceMessenger.Default );
    #endregion
  }
