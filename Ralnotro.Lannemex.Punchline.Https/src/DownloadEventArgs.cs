/*
 * Holds one download's state as a plain mutable record: each property reads and writes its own
 * field with no checks, so negative sizes or a null Error are accepted and nothing keeps the
 * counts consistent.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.Https
{
    public class DownloadEventArgs
    {
        #region [Private Variable define]
        private long total_size;// 整个文件的大小
        /// <summary>
        /// The class never relates received and total_received; the code that fills them decides
        /// how they differ.
        /// </summary>
        private long received;
        private long total_received;
        private long progressed_bytes;// 这次下载的
        private double progressed_elapse_seconds;// 这次下载消耗的时间
        /// <summary>
        /// cancelled and error are independent, so both, either or neither may be set.
        /// </summary>
        private bool cancelled;
        private Exception error;
        #endregion

        #region [Public properity]
        /// <summary>
        /// The setter stores the value as given and nothing clamps the received counts against it.
        /// </summary>
        public long TotalSize
        {
            get { return this.total_size; }
            set { this.total_size = value; }
        }
        public long Received
        {
            get { return this.received; }
            set { this.received = value; }
        }
        public long TotalReceived
        {
            get { return this.total_received; }
            set { this.total_received = value; }
        }
        public long ProgressedBytes
        {
            get { return this.progressed_bytes; }
            set { this.progressed_bytes = value; }
        }
        public double ProgressedElapseSeconds
        {
            get { return this.progressed_elapse_seconds; }
            set { this.progressed_elapse_seconds = value; }
        }
        public bool Cancelled
        {
            get { return this.cancelled; }
            set { this.cancelled = value; }
        }
        public Exception Error
        {
            get { return this.error; }
            set { this.error = value; }
        }
        #endregion
    }
}
