/*
 * Plays a lesson step's audio through a MediaElement, with a position slider, time labels, a
 * play/pause/replay button and a loading indicator. When the binding context becomes a StepModel
 * with an audio URL, the control resets its labels, dims itself into a loading state and loads
 * that URL. The first Playing state clears loading, duration changes set the slider range, and
 * state changes pick the button icon. A slider drag records in _wasPlaying whether playback was
 * running and pauses it. When the drag completes, the control seeks and then resumes or stays
 * paused.
 */
using System.ComponentModel;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using IxtaTra.Client.Models.Lesson;
using EvneTro.Constants;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.Services;
using MediaElement = CommunityToolkit.Maui.Views.MediaElement;

namespace EvneTro.Views.Lesson;

public sealed partial class AudioPlayer
{
    /// <summary>
    /// Colons must be escaped in a custom TimeSpan format, so this prints values such as 01:02:03.
    /// </summary>
    private const string _timeFormat = @"hh\:mm\:ss";
    private const string _unsetLabel = "00:00:00";

    private const MaterialIcons _playIcon = MaterialIcons.PlayArrow;
    private const MaterialIcons _pauseIcon = MaterialIcons.Pause;
    private const MaterialIcons _replayIcon = MaterialIcons.Replay;
    private const MaterialIcons _errorIcon = MaterialIcons.Error;

    /// <summary>
    /// Set when a drag starts and read after the seek to choose Play or Pause. It is cleared when
    /// media ends, so a later seek stays paused.
    /// </summary>
    private bool _wasPlaying;

    /// <summary>
    /// Assigned once to the button in the constructor; from then on only its Icon is changed.
    /// </summary>
    private readonly MaterialIconSource _playerStateIcon = new()
    {
        Icon = _pauseIcon,
        Size = 48,
        Filled = true,
        Color = Palette.PrimaryMainColor
    };

    /// <summary>
    /// Read-only to bindings and set only through the private setter. With the slider's Maximum
    /// equal to the duration, it holds position over duration, e.g. 30000 ms of 120000 ms gives
    /// 0.25.
    /// </summary>
    private static readonly BindablePropertyKey _progressMultiplierPropertyKey =
        BindableProperty.CreateReadOnly(nameof(ProgressMultiplier), typeof(double), typeof(AudioPlayer), 0.0);
    public static readonly BindableProperty ProgressMultiplierProperty = _progressMultiplierPropertyKey.BindableProperty;

    public double ProgressMultiplier
    {
        get => (double)GetValue(ProgressMultiplierProperty);
        private set => SetValue(_progressMultiplierPropertyKey, value);
    }

    /// <summary>
    /// Starts true, so taps are ignored until playback first reaches Playing.
    /// </summary>
    private bool _isLoading = true;
    
    public AudioPlayer()
    {
        InitializeComponent();
        PlayerStateButton.Source = _playerStateIcon;
    }

    // So we can track exactly when the picture has loaded, or when it changes
    private void Image_OnSizeChanged(object? sender, EventArgs e)
    {
        if (sender is Image image)
        {
            // The indicator runs while the image has a zero width or height.
            LoadingIndicator.IsRunning = image.Width == 0 || image.Height == 0;
        }
    }
    
    private void SetLoadingState(bool isLoading)
    {
        // While loading, the controls are drawn at half opacity and the slider can't be dragged.
        double multiplier = isLoading ? 0.5 : 1.0;
        _isLoading = isLoading;
        PositionSlider.IsEnabled = !isLoading;
        PlayerStateButton.Opacity = multiplier;
        DurationLabel.Opacity = multiplier;
        PositionLabel.Opacity = multiplier;
        AudioTrackProgress.Opacity = multiplier;
    }
    
    /// <summary>
    /// After this, _isLoading is false and the player reports Failed, so a tap reaches the default
    /// branch and reloads the URL.
    /// </summary>
    private void SetErrorState()
    {
        _isLoading = false;
        _playerStateIcon.Icon = _errorIcon;
        PlayerStateButton.Opacity = 1;
        PositionSlider.IsEnabled = false;
    }

    /// <summary>
    /// A position within 1 ms of the end counts as complete, e.g. 59999 with a duration of 60000.
    /// </summary>
    private bool ShouldComplete(double position) => position >= Player.Duration.TotalMilliseconds - 1;
    
    private async Task SetPlayerPosition(double position)
    {
        SetLoadingState(true);
        // It is important to seek before playing or pausing, to ensure the player state remains consistent after seek completes
        await Player.SeekTo(TimeSpan.FromMilliseconds(Math.Min(position, Player.Duration.TotalMilliseconds - 1)));
	    // A position at the end resumes playback even if the player was paused before the drag.
	    if (_wasPlaying || ShouldComplete(position))
	    {
		    Player.Play();
	    }
	    else
	    {
		    Player.Pause();
	    }
        SetLoadingState(false);
    }
    
    private void Player_OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == MediaElement.DurationProperty.PropertyName)
        {
            // A zero duration is ignored, so the slider range and the label keep their last
            // values.
            if (Player.Duration.TotalMilliseconds > 0)
            {
                PositionSlider.Maximum = Player.Duration.TotalMilliseconds;
                DurationLabel.Text = Player.Duration.ToString(_timeFormat);
            }
        }

        if (e.PropertyName == MediaElement.CurrentStateProperty.PropertyName)
        {
            // Loading started in OnBindingContextChanged or by a tap ends here, at the first
            // Playing state.
            if (_isLoading && Player.CurrentState == MediaElementState.Playing)
            {
                SetLoadingState(false);
            }
            
            _playerStateIcon.Icon = Player.CurrentState switch
            {
                MediaElementState.Playing => _pauseIcon,
                MediaElementState.Paused => _playIcon,
                MediaElementState.Stopped => ShouldComplete(Player.Position.TotalMilliseconds) ? _replayIcon : _playIcon,
                MediaElementState.Failed => _errorIcon,
                _ => _playIcon
            };
        }
    }

    private void Player_OnMediaFailed(object? sender, MediaFailedEventArgs e)
    {
        SetErrorState();
        ToastService.BuildToast(Texts.UnableToPlayAudioFile, TimeSpan.FromSeconds(1), null, "\uE131")
            .Show();
    }

    private void Player_OnMediaEnded(object? sender, EventArgs e)
    {
        _playerStateIcon.Icon = _replayIcon;
        _wasPlaying = false;
    }

    private void PositionSlider_OnDragCompleted(object? sender, EventArgs e)
    {
        // The returned task is not awaited, so this handler returns before the seek completes.
        SetPlayerPosition(PositionSlider.Value);
    }

    private void Player_OnPositionChanged(object? sender, MediaPositionChangedEventArgs e)
    {
        PositionSlider.Value = e.Position.TotalMilliseconds;
    }

    private void PositionSlider_OnDragStarted(object? sender, EventArgs e)
    {
        // Playing is paused during the drag, and the flag decides whether to resume once the drag
        // completes.
        _wasPlaying = Player.CurrentState == MediaElementState.Playing;
        if (_wasPlaying)
        {
            Player.Pause();
        }
    }

    private void PositionSlider_OnValueChanged(object? sender, ValueChangedEventArgs e)
    {
        double duration = Player.Duration.TotalMilliseconds;
        PositionLabel.Text = TimeSpan.FromMilliseconds(e.NewValue).ToString(_timeFormat);
        // Duration is zero until media loads, and the ratio is then zero. The track line's X2
        // depends on this ratio times the slider width.
        ProgressMultiplier = duration > 0 ? e.NewValue / duration : 0;
    }

    private void PlayerStateButton_OnTapped(object? sender, TappedEventArgs e)
    {
        if (_isLoading)
            return;
        
        switch (Player.CurrentState)
        {
            case MediaElementState.Playing:
                Player.Pause();
                break;
            case MediaElementState.Paused:
                Player.Play();
                break;
            case MediaElementState.Stopped:
                // In the Stopped state, Stop and then Play starts playback again.
                Player.Stop();
                Player.Play();
                break;
            default:
                // Any other state, such as Failed, reloads the step's audio URL if there is one.
                if (BindingContext is StepModel sm && sm.Audio?.Url is { } url)
                {
                    SetLoadingState(true);
                    Player.Source = MediaSource.FromUri(url);   
                }
                break;
        }
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (BindingContext is null)
        {
            // A null context disconnects the media handler.
            Player.Handler?.DisconnectHandler();
        }
        else if (BindingContext is StepModel { Audio.Url: { } url })
        {
            Player.Stop();
            // Setting Source to null first makes the new URL count as a change even when it is the
            // same as before.
            Player.Source = null;
            DurationLabel.Text = _unsetLabel;
            PositionLabel.Text = _unsetLabel;
            LoadingIndicator.IsRunning = false;
            SetLoadingState(true);
            _playerStateIcon.Icon = _pauseIcon;
            Player.Source = MediaSource.FromUri(url);
        }
    }
}
