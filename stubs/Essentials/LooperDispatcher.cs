// Stands in for MAUI's Android dispatcher: posts work to the Android stand-in's main looper, the phone's UI thread.
using System.Collections.Concurrent;
using Android.OS;
using Microsoft.Maui.Dispatching;

namespace StandIn.Essentials;

public sealed class LooperDispatcher : IDispatcher, IDispatcherProvider
{
    private readonly Handler _handler = new(Looper.MainLooper);
    private readonly Thread _thread;

    public LooperDispatcher()
    {
        var thread = new TaskCompletionSource<Thread>();
        _handler.Post(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
            thread.SetResult(Thread.CurrentThread);
        });
        _thread = thread.Task.GetAwaiter().GetResult();
    }

    /// <summary>Exceptions thrown by dispatched work; on a phone each would end the app.</summary>
    public ConcurrentQueue<Exception> Faults { get; } = new();

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action) => _handler.Post(() =>
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Faults.Enqueue(e);
        }
    });

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        // Returns true before the action is posted and waits on a thread-pool delay, while MAUI's
        // Android dispatcher posts delayed to the looper's handler and returns what that post
        // reports.
        _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new LooperTimer(this);

    /// <summary>
    /// Returns this dispatcher on any thread, where MAUI's Android provider gives null on a thread
    /// without a looper.
    /// </summary>
    public IDispatcher GetForCurrentThread() => this;

    /// <summary>Runs work on the main thread and completes when it has finished, including what it awaits.</summary>
    public Task InvokeAsync(Func<Task> work)
    {
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        _handler.Post(async () =>
        {
            try
            {
                await work();
                done.SetResult();
            }
            catch (Exception e)
            {
                done.SetException(e);
            }
        });
        return done.Task;
    }

    public Task InvokeAsync(Action work) => InvokeAsync(() =>
    {
        work();
        return Task.CompletedTask;
    });

    private sealed class LooperContext(LooperDispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => dispatcher.Dispatch(() => d(state));

        public override SynchronizationContext CreateCopy() => this;
    }

    private sealed class LooperTimer(LooperDispatcher dispatcher) : IDispatcherTimer
    {
        private Timer? _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer is not null;

        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTick()
        {
            if (!IsRepeating)
            {
                Stop();
            }

            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
