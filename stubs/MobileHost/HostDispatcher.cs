// Stands in for the device's UI thread (the platform dispatcher MAUI gets from a platform head): one loop thread
// runs everything posted to it; awaits made on it come back to it.
using System.Collections.Concurrent;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;

namespace MobileHost;

public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    private readonly BlockingCollection<Action> _queue = new();
    private Thread? _loopThread;

    public bool IsDispatchRequired => Thread.CurrentThread != _loopThread;

    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostTimer(this);

    /// <summary>
    /// Makes the calling thread the UI thread and runs the loop until the body's task ends; its result or fault is returned.
    /// </summary>
    public T Run<T>(Func<Task<T>> body)
    {
        _loopThread = Thread.CurrentThread;
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(new LoopContext(this));
        try
        {
            var task = body();
            while (!task.IsCompleted)
            {
                Pump(TimeSpan.FromMilliseconds(20));
            }
            return task.GetAwaiter().GetResult();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    public void Run(Func<Task> body) => Run(async () => { await body(); return 0; });

    /// <summary>
    /// Runs queued work until the condition holds (checked between items) or the time is up.
    /// </summary>
    public bool PumpUntil(Func<bool> condition, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (!condition())
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            Pump(TimeSpan.FromMilliseconds(20));
        }
        return true;
    }

    private void Pump(TimeSpan wait)
    {
        if (_queue.TryTake(out var action, wait))
        {
            action();
        }
    }

    private sealed class LoopContext(HostDispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => dispatcher.Dispatch(() => d(state));

        public override void Send(SendOrPostCallback d, object? state)
        {
            if (!dispatcher.IsDispatchRequired)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            dispatcher.Dispatch(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>The display's frame ticker, as the platform gives animations: it fires on the UI thread.</summary>
    public sealed class HostTicker : ITicker
    {
        private readonly IDispatcherTimer _timer;

        public HostTicker(HostDispatcher dispatcher)
        {
            _timer = dispatcher.CreateTimer();
            _timer.Tick += (_, _) => Fire?.Invoke();
        }

        public bool IsRunning => _timer.IsRunning;
        public bool SystemEnabled => true;
        public int MaxFps { get; set; } = 60;
        public Action? Fire { get; set; }

        public void Start()
        {
            _timer.Interval = TimeSpan.FromMilliseconds(1000.0 / MaxFps);
            _timer.Start();
        }

        public void Stop() => _timer.Stop();
    }

    private sealed class HostTimer(HostDispatcher dispatcher) : IDispatcherTimer
    {
        private Timer? _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            _timer ??= new Timer(_ => dispatcher.Dispatch(() =>
            {
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
