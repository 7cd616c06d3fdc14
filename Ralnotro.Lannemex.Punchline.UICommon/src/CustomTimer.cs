/*
 * Exposes the elapsed time of a Stopwatch as a Time property that raises a change notification,
 * refreshed on each tick of a DispatcherTimer. The stopwatch does the measuring and the timer only
 * samples it, so Time lags the true elapsed time by up to one interval.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CustomTimer : BaseModel
    {
        #region Members
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private DispatcherTimer _timer = new DispatcherTimer();
        private TimeSpan _time;
        #endregion

        #region Constructor
        /// <summary>
        /// 500000 ticks of 100 ns each give a 50 ms refresh interval.
        /// </summary>
        public CustomTimer()
            : this(new TimeSpan(500000))
        {
            
        }

        /// <summary>
        /// The DispatcherTimer is created with the field, so it ticks on the dispatcher of the
        /// thread that constructs this object.
        /// </summary>
        public CustomTimer(TimeSpan timeSpan)
        {
            Timer.Interval = timeSpan;
            Timer.Tick += Timer_Tick;
        }
        #endregion

        #region Props

        protected Stopwatch Stopwatch
        {
            get { return _stopwatch; }
        }

        protected DispatcherTimer Timer
        {
            get { return _timer; }
        }

        public TimeSpan Time
        {
            get { return _time; }
            protected set
            {
                if (_time != value)
                {
                    _time = value;
                    OnPropertyChanged("Time");
                }
            }
        }
        #endregion

        #region Methods
        private void Timer_Tick(object sender, EventArgs e)
        {
            Time = Stopwatch.Elapsed;
        }

        public void Start()
        {
            Stopwatch.Start();
            Timer.Start();
        }

        public void Stop()
        {
            Stopwatch.Stop();
            Timer.Stop();
        }

        /// <summary>
        /// Zeroes the stopwatch and stops sampling, so Time keeps its last value until Start runs
        /// and the next tick fires.
        /// </summary>
        public void Reset()
        {
            Stopwatch.Reset();
            Timer.Stop();
        }

        /// <summary>
        /// Stopping and starting the timer restarts its interval; Time shows the reset value only
        /// after the first tick.
        /// </summary>
        public void Restart()
        {
            Stopwatch.Restart();
            Timer.Stop();
            Timer.Start();
        }
        #endregion

    }
}
