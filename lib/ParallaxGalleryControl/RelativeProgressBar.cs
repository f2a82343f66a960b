using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

/// <summary>
/// A progress bar for work whose length is not known: it moves on its own, relative to the expected
/// duration, and jumps to the end when the work is done.
/// </summary>
public interface IRelativeProgressBar
{
    /// <summary>Expected duration of the work; the bar reaches about two thirds of its width after this time.</summary>
    TimeSpan MinDuration { get; set; }

    /// <summary>Shows the bar and starts moving it from zero.</summary>
    void Start();

    /// <summary>The work finished: fills the bar and hides it.</summary>
    void Stop();

    /// <summary>The work was cancelled: hides the bar without filling it.</summary>
    void Cancel();
}

namespace ParallaxGalleryControl
{
    /// <summary>
    /// Thin bar that estimates progress from elapsed time: value = 1 - e^(-t / MinDuration), so it never
    /// reaches the end before <see cref="IRelativeProgressBar.Stop"/> is called.
    /// Safe to call from any thread.
    /// </summary>
    public sealed partial class RelativeProgressBar : UserControl, IRelativeProgressBar
    {
        private readonly ProgressBar _bar;
        private readonly DispatcherQueue _dispatcher;
        private DispatcherQueueTimer _timer;
        private DateTimeOffset _startedAt;
        private int _runs;

        public RelativeProgressBar()
        {
            _dispatcher = DispatcherQueue.GetForCurrentThread();
            _bar = new ProgressBar
            {
                Minimum = 0,
                Maximum = 100,
                Value = 0,
                IsIndeterminate = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Content = _bar;
            Visibility = Visibility.Collapsed;
            Unloaded += (s, e) => StopTimer();
        }

        public TimeSpan MinDuration { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>True while work is running (between Start and Stop/Cancel).</summary>
        public bool IsRunning => _runs > 0;

        /// <summary>Current estimate, 0..100.</summary>
        public double Value => _bar.Value;

        public void Start() => OnUI(() =>
        {
            _runs++;
            if (_runs > 1) return; // already running for an earlier caller
            _startedAt = DateTimeOffset.Now;
            _bar.Value = 0;
            Visibility = Visibility.Visible;
            StartTimer();
        });

        public void Stop() => OnUI(() =>
        {
            if (_runs == 0) return;
            _runs--;
            if (_runs > 0) return; // other work is still running
            StopTimer();
            _bar.Value = 100;
            Visibility = Visibility.Collapsed;
            _bar.Value = 0;
        });

        public void Cancel() => OnUI(() =>
        {
            _runs = 0;
            StopTimer();
            _bar.Value = 0;
            Visibility = Visibility.Collapsed;
        });

        /// <summary>Stops the moving estimate where it is but keeps the bar shown (the work is still running).</summary>
        public void StopAllStoryboardsD() => OnUI(StopTimer);

        private void StartTimer()
        {
            StopTimer();
            if (_dispatcher == null) return;
            _timer = _dispatcher.CreateTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(100);
            _timer.Tick += (s, e) => _bar.Value = Estimate(DateTimeOffset.Now - _startedAt);
            _timer.Start();
        }

        private void StopTimer()
        {
            _timer?.Stop();
            _timer = null;
        }

        /// <summary>Progress estimate in percent after the given time.</summary>
        public double Estimate(TimeSpan elapsed)
        {
            var expected = MinDuration.TotalSeconds > 0 ? MinDuration.TotalSeconds : 1;
            var fraction = 1 - Math.Exp(-elapsed.TotalSeconds / expected);
            return Math.Min(99, fraction * 100);
        }

        private void OnUI(Action action)
        {
            if (_dispatcher == null || _dispatcher.HasThreadAccess)
                action();
            else
                _dispatcher.TryEnqueue(() => action());
        }
    }
}
