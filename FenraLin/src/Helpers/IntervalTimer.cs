/*
 * Calls an optional action every given number of seconds, 60 by default, on the Xamarin.Forms
 * device timer until Dispose is called; while Paused is true, ticks are skipped but the timer
 * keeps running.
 */
using System;
using Xamarin.Forms;

namespace FenraLin.Helpers
{
    public class IntervalTimer : IDisposable
    {
        private bool _timerIsRunning;
        public bool Paused { get; set; } = false;
        public IntervalTimer(Action MinuteTick = null, int seconds = 60)
        {
            _timerIsRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
            {
                // Returning false tells Device.StartTimer to stop, so Dispose takes effect at the
                // next tick rather than at once.
                if (!_timerIsRunning) return _timerIsRunning;
                if (Paused) return _timerIsRunning;
                    MinuteTick?.Invoke();
                return _timerIsRunning;
            });
        }

        public void Dispose()
        {
            _timerIsRunning = false;
        }
    }
}
