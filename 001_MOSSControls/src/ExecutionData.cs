using System;

namespace MOSSControls
{
    /// <summary>
    /// Wrapper to hold the start and end time of a process and to calculate overall time taken.
    /// </summary>
    public class ExecutionData
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionData"/> class.
        /// </summary>
        public ExecutionData() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionData"/> class.
        /// </summary>
        /// <param name="StartTime">The start time.</param>
        /// <param name="EndTime">The end time.</param>
        public ExecutionData(DateTime StartTime, DateTime EndTime)
        {
            startTime = StartTime;
            endTime = EndTime;
        }

        private DateTime startTime;
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get { return startTime; } set { startTime = value; } }

        private DateTime endTime;
        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime { get { return endTime; } set { endTime = value; } }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public TimeSpan Duration { get { return endTime.Subtract(startTime); } }

        /// <summary>
        /// Gets the duration string.
        /// </summary>
        /// <value>The duration string.</value>
        public string DurationString
        {
            get
            {
                // Negative when EndTime is before StartTime, which then falls into the millisecond
                // branch.
                TimeSpan d = this.Duration;
                string ret = string.Empty;
                // Picks a unit by size: over 600 s is shown in minutes, under 1 s in milliseconds,
                // otherwise seconds; for example 90 s is shown in seconds and 900 s as 15 minutes.
                if (d.TotalSeconds > 600)
                    ret = string.Format(l.ax(1842919015), d.TotalMinutes.ToString(l.ax(1842919024)));
                else if (d.TotalSeconds < 1)
                    ret = string.Format(l.ax(1842918979), d.TotalMilliseconds.ToString(l.ax(1842919024)));
                else
                    ret = string.Format(l.ax(1842918995), d.TotalSeconds.ToString(l.ax(1842919024)));

                return ret;
            }
        }
    }
}
