using System;
using System.Diagnostics;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// - safety wrapper for System.Diagnostics.Stopwatch
    /// - centralized to one location to switch to simpler P/Invoke wrapper of QueryPerformanceCounter
    /// </summary>
    internal class UtlStopwatchWrapper
    {
        private readonly Stopwatch _stopWatch;

        public UtlStopwatchWrapper()
        {
            _stopWatch = new Stopwatch();
        }

        public void Start()
        {
            _stopWatch.Start();
        }

        public void Restart()
        {
            _stopWatch.Restart();
        }

        public void Stop()
        {
            _stopWatch.Stop();
        }

        /// <returns>
        /// if timeout param = -1, returns -1.
        /// otherwise, the time remaining relative to timeout since the last <see cref="Start"/>.
        /// </returns>
        public int GetTimeRemaining( int timeout, Action timeoutAction = null )
        {
            if ( timeout != -1 )
            {
                // The elapsed time is clamped to be non-negative. Casting it to int assumes it
                // stays under about 24 days.
                long now = this.ElapsedMilliseconds;
                // The callback fires at or after expiry, but the result is still returned and can
                // be zero or negative.
                if ( now >= timeout && timeoutAction != null )
                {
                    timeoutAction();
                }

                // Example: timeout 5000 and 1200 ms elapsed gives 3800.
                return timeout - (int)now;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// wrapped Stopwatch.ElapsedMilliseconds.  Works around a known bug in .NET 2.0 &amp; 3.0
        /// where the value goes negative.
        /// </summary>
        public long ElapsedMilliseconds
        {
            get
            {
                long value = _stopWatch.ElapsedMilliseconds;

                // clamp if bug with negative value appears
                return ( value < 0 ) ? 0 : value;
            }
        }

        /// <summary>
        /// wrapped Stopwatch.ElapsedTicks.  Works around a known bug in .NET 2.0 &amp; 3.0
        /// where the value goes negative.
        /// </summary>
        public long ElapsedTicks
        {
            get
            {
                long value = _stopWatch.ElapsedTicks;

                // clamp if bug with negative value appears
                return ( value < 0 ) ? 0 : value;
            }
        }

        /// <summary>
        /// wrapped Stopwatch.Elapsed.  Safer to use than <see cref="ElapsedMilliseconds"/>
        /// </summary>
        public TimeSpan Elapsed
        {
            get
            {
                // Stopwatch ticks are not TimeSpan ticks unless Stopwatch.Frequency is 10,000,000,
                // so this value is scaled by the ratio.
                return new TimeSpan( (long)( this.ElapsedTicks * ( (double)TimeSpan.TicksPerSecond / Stopwatch.Frequency ) ) );
            }
        }

        /// <summary>
        /// wrapped Stopwatch.IsRunning
        /// </summary>
        public bool IsRunning
        {
            get { return _stopWatch.IsRunning; }
        }
    }
}
