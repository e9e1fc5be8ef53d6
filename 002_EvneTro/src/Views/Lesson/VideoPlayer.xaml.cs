/*
 * Drives a lesson video view built around a MediaElement, with the spinner standing for the
 * loading state. Binding a StepModel that has a video URL resets the player and loads that URL,
 * and reaching Playing or failing ends the loading state. A failure shows a toast and an error
 * icon, and tapping that icon reloads the same URL. A null binding context disconnects the
 * player's handler.
 */
using IxtaTra.Client.Models.Lesson;
using EvneTro.Constants;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.Services;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace EvneTro.Views.Lesson;

public sealed partial class VideoPlayer
{
    public VideoPlayer()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Playback controls are hidden while loading, and LoadingIndicator.IsRunning is the flag the
    /// other handlers check.
    /// </summary>
    private void SetLoadingState(bool isLoading)
    {
        Player.ShouldShowPlaybackControls = !isLoading;
        LoadingIndicator.IsRunning = isLoading;
    }

    private void OnMediaFailed(object sender, MediaFailedEventArgs e)
    {
        SetLoadingState(false);

        ToastService.BuildToast(Texts.UnableToPlayVideoFile,
                    TimeSpan.FromSeconds(1),
                    icon: "\uE131")
                .Show();

        VideoErrorIcon.IsVisible = true;
    }

    private void Player_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only the first change to Playing after a load clears the loading state, because later
        // ones find the spinner already stopped.
        if (e.PropertyName == MediaElement.CurrentStateProperty.PropertyName
            && Player.CurrentState == MediaElementState.Playing
            && LoadingIndicator.IsRunning)
        {
            SetLoadingState(false);

            VideoErrorIcon.IsVisible = false;
        }
    }

    private void Container_OnSizeChanged(object? sender, System.EventArgs e)
    {
        if (sender is not Microsoft.Maui.Controls.VisualElement layoutElement || layoutElement.Width <= 0 || layoutElement.Height <= 0)
            return;
           
        Player.WidthRequest = layoutElement.Width;
        // In portrait the player is square, so a width of 360 gives a height of 360; otherwise it
        // takes the parent's height.
        Player.HeightRequest = (DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Portrait) 
            ? layoutElement.Width
            : ((Microsoft.Maui.Controls.VisualElement)layoutElement.Parent).Height;
    }

    private void VideoErrorIcon_OnTapped(object sender, TappedEventArgs e)
    {
        // Taps during a load are ignored, so a second reload isn't started.
        if (LoadingIndicator.IsRunning)
            return;

        if (BindingContext is StepModel { Video.Url: { } url })
        {
            SetLoadingState(true);

            VideoErrorIcon.IsVisible = false;

            Player.Source = MediaSource.FromUri(url);
        }
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BindingContext is null)
        {
            Player.Handler?.DisconnectHandler();

            return;
        }

        if (BindingContext is StepModel { Video.Url: { } url })
        {
            // The previous step's playback is stopped and its source cleared before the new URL is
            // set.
            Player.Stop();
            Player.Source = null;

            VideoErrorIcon.IsVisible = false;
            SetLoadingState(true);

            Player.Source = MediaSource.FromUri(url);
        }
    }
}
