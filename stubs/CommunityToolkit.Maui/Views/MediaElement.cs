// Stands in for CommunityToolkit.Maui's MediaElement: a player without sound or picture. It reads the source, takes the
// duration from the media's header (MP4/M4A/MOV, WAV), and keeps the state and position as playing, pausing, stopping and
// seeking move them, with its events.
using System.Buffers.Binary;
using System.Text;
using CommunityToolkit.Maui.Core.Primitives;

namespace CommunityToolkit.Maui.Views;

public class MediaElement : View
{
    private static readonly TimeSpan s_tick = TimeSpan.FromMilliseconds(200);

    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement),
        propertyChanged: (b, _, n) => ((MediaElement)b).OnSourceChanged((MediaSource?)n));
    public static readonly BindableProperty ShouldAutoPlayProperty = BindableProperty.Create(nameof(ShouldAutoPlay), typeof(bool), typeof(MediaElement), false);
    public static readonly BindableProperty ShouldShowPlaybackControlsProperty = BindableProperty.Create(nameof(ShouldShowPlaybackControls), typeof(bool), typeof(MediaElement), true);
    public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(MediaElement), Aspect.AspectFit);
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(MediaElement), TimeSpan.Zero);

    private static readonly BindablePropertyKey s_durationKey = BindableProperty.CreateReadOnly(nameof(Duration), typeof(TimeSpan), typeof(MediaElement), TimeSpan.Zero);
    public static readonly BindableProperty DurationProperty = s_durationKey.BindableProperty;
    private static readonly BindablePropertyKey s_currentStateKey = BindableProperty.CreateReadOnly(nameof(CurrentState), typeof(MediaElementState), typeof(MediaElement), MediaElementState.None);
    public static readonly BindableProperty CurrentStateProperty = s_currentStateKey.BindableProperty;

    private CancellationTokenSource? _opening;
    private Timer? _timer;
    private DateTime _playStartedAt;
    private TimeSpan _playStartPosition;

    public event EventHandler<MediaFailedEventArgs>? MediaFailed;
    public event EventHandler? MediaEnded;
    public event EventHandler<MediaPositionChangedEventArgs>? PositionChanged;

    public MediaSource? Source { get => (MediaSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public bool ShouldAutoPlay { get => (bool)GetValue(ShouldAutoPlayProperty); set => SetValue(ShouldAutoPlayProperty, value); }
    public bool ShouldShowPlaybackControls { get => (bool)GetValue(ShouldShowPlaybackControlsProperty); set => SetValue(ShouldShowPlaybackControlsProperty, value); }
    public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    public TimeSpan Position { get => (TimeSpan)GetValue(PositionProperty); private set => SetValue(PositionProperty, value); }
    public TimeSpan Duration { get => (TimeSpan)GetValue(DurationProperty); private set => SetValue(s_durationKey, value); }
    public MediaElementState CurrentState { get => (MediaElementState)GetValue(CurrentStateProperty); private set => SetValue(s_currentStateKey, value); }

    private bool IsOpen => CurrentState is MediaElementState.Playing or MediaElementState.Paused or MediaElementState.Stopped;

    public void Play()
    {
        if (!IsOpen || CurrentState == MediaElementState.Playing)
            return;
        if (Position >= Duration)
            MoveTo(TimeSpan.Zero);
        _playStartedAt = DateTime.UtcNow;
        _playStartPosition = Position;
        CurrentState = MediaElementState.Playing;
        // Position advances here only by the wall clock, checked every 200 ms, and no media is
        // decoded or heard; the library takes the position from the platform player.
        _timer = new Timer(_ => RunOnDispatcher(Tick), null, s_tick, s_tick);
    }

    public void Pause()
    {
        if (CurrentState != MediaElementState.Playing)
            return;
        StopTimer();
        MoveTo(PlayedPosition());
        CurrentState = MediaElementState.Paused;
    }

    public void Stop()
    {
        if (!IsOpen)
            return;
        StopTimer();
        MoveTo(TimeSpan.Zero);
        CurrentState = MediaElementState.Stopped;
    }

    /// <summary>
    /// The task returned here is already complete, whereas the library's SeekTo completes only when
    /// the platform player reports that the seek has finished.
    /// </summary>
    public Task SeekTo(TimeSpan position, CancellationToken token = default)
    {
        if (IsOpen)
        {
            MoveTo(position < TimeSpan.Zero ? TimeSpan.Zero : position > Duration ? Duration : position);
            _playStartedAt = DateTime.UtcNow;
            _playStartPosition = Position;
        }

        return Task.CompletedTask;
    }

    private void Tick()
    {
        if (CurrentState != MediaElementState.Playing)
            return;
        MoveTo(PlayedPosition());
        if (Position < Duration)
            return;
        StopTimer();
        CurrentState = MediaElementState.Stopped;
        MediaEnded?.Invoke(this, EventArgs.Empty);
    }

    private TimeSpan PlayedPosition()
    {
        var position = _playStartPosition + (DateTime.UtcNow - _playStartedAt);
        return position > Duration ? Duration : position;
    }

    private void MoveTo(TimeSpan position)
    {
        if (Position == position)
            return;
        Position = position;
        PositionChanged?.Invoke(this, new MediaPositionChangedEventArgs(position));
    }

    private void StopTimer()
    {
        _timer?.Dispose();
        _timer = null;
    }

    private async void OnSourceChanged(MediaSource? source)
    {
        _opening?.Cancel();
        StopTimer();
        Position = TimeSpan.Zero;
        Duration = TimeSpan.Zero;
        if (source is null)
        {
            CurrentState = MediaElementState.None;
            return;
        }

        var opening = _opening = new CancellationTokenSource();
        CurrentState = MediaElementState.Opening;
        TimeSpan duration;
        try
        {
            // The stub reads the whole media into memory before leaving Opening and never enters
            // Buffering, unlike the library, which hands the source to the platform player to
            // stream.
            var bytes = await Task.Run(() => source.ReadAsync(opening.Token), opening.Token);
            // Only WAV and MP4-family headers give a duration here, so a format such as MP3, which
            // the library's platform players can play, ends in Failed in this stub.
            duration = ReadDuration(bytes) ?? throw new NotSupportedException("The media format is not supported.");
        }
        catch (Exception ex) when (!opening.IsCancellationRequested)
        {
            RunOnDispatcher(() =>
            {
                CurrentState = MediaElementState.Failed;
                MediaFailed?.Invoke(this, new MediaFailedEventArgs(ex.Message));
            });
            return;
        }
        catch (OperationCanceledException)
        {
            return;
        }

        RunOnDispatcher(() =>
        {
            if (opening.IsCancellationRequested)
                return;
            Duration = duration;
            CurrentState = MediaElementState.Paused;
            if (ShouldAutoPlay)
                Play();
        });
    }

    private void RunOnDispatcher(Action action)
    {
        if (Dispatcher is { IsDispatchRequired: true } dispatcher)
            dispatcher.Dispatch(action);
        else
            action();
    }

    private static TimeSpan? ReadDuration(byte[] media)
    {
        if (media.Length >= 12 && Encoding.ASCII.GetString(media, 0, 4) == "RIFF" && Encoding.ASCII.GetString(media, 8, 4) == "WAVE")
        {
            var byteRate = FindBox(media, 12, media.Length, "fmt ", littleEndian: true) is { } fmt ? BinaryPrimitives.ReadUInt32LittleEndian(media.AsSpan(fmt + 8)) : 0;
            var data = FindBox(media, 12, media.Length, "data", littleEndian: true);
            return byteRate == 0 || data is null ? null : TimeSpan.FromSeconds((double)BinaryPrimitives.ReadUInt32LittleEndian(media.AsSpan(data.Value - 4)) / byteRate);
        }

        if (FindBox(media, 0, media.Length, "moov", littleEndian: false) is not { } moov
            || FindBox(media, moov, moov - 8 + (int)BinaryPrimitives.ReadUInt32BigEndian(media.AsSpan(moov - 8)), "mvhd", littleEndian: false) is not { } mvhd)
            return null;

        var header = media.AsSpan(mvhd);
        var (timescale, duration) = header[0] == 1
            ? (BinaryPrimitives.ReadUInt32BigEndian(header[20..]), BinaryPrimitives.ReadUInt64BigEndian(header[24..]))
            : (BinaryPrimitives.ReadUInt32BigEndian(header[12..]), BinaryPrimitives.ReadUInt32BigEndian(header[16..]));
        return timescale == 0 ? null : TimeSpan.FromSeconds((double)duration / timescale);
    }

    /// <summary>
    /// Walks the size-prefixed boxes (chunks) between start and end; the offset of the named one's data, or null.
    /// </summary>
    private static int? FindBox(byte[] media, int start, int end, string name, bool littleEndian)
    {
        var offset = start;
        while (offset + 8 <= Math.Min(end, media.Length))
        {
            var typeAt = littleEndian ? offset : offset + 4;
            var size = littleEndian
                ? BinaryPrimitives.ReadUInt32LittleEndian(media.AsSpan(offset + 4)) + 8L
                : BinaryPrimitives.ReadUInt32BigEndian(media.AsSpan(offset));
            if (!littleEndian && size == 1 && offset + 16 <= media.Length)
                size = (long)BinaryPrimitives.ReadUInt64BigEndian(media.AsSpan(offset + 8));
            if (Encoding.ASCII.GetString(media, typeAt, 4) == name)
                return offset + 8;
            if (size < 8)
                return null;
            offset += (int)Math.Min(size + (littleEndian ? size & 1 : 0), int.MaxValue - offset);
        }

        return null;
    }
}
