using System;

namespace DigPilotIOMethods.ProgressbarHelper
{
    /// <summary>
    /// Carries the progress of a long operation from the thread that does the work to whoever
    /// shows it, e.g. the wait window SQLWaitMessageBoxDP. The events are raised on the working
    /// thread.
    /// </summary>
    public class ProgressWatcher
    {
        public event EventHandler<ProgressWatcherEventArgs> ProgressChanged;

        public event EventHandler<OperationFinishedEventArgs> OperationFinished;

        /// <summary>
        /// Reports how far the operation has come; does nothing when no one listens.
        /// </summary>
        public void OnProgressChanged(ProgressWatcherEventArgs progressWatcherEventArgs)
        {
            EventHandler<ProgressWatcherEventArgs> progressChanged = ProgressChanged;
            if (progressChanged != null)
            {
                progressChanged(this, progressWatcherEventArgs);
            }
        }

        /// <summary>
        /// Reports that the operation has ended and how; does nothing when no one listens.
        /// </summary>
        public void OnOperationFinished(OperationFinishedEventArgs operationFinishedEventArgs)
        {
            EventHandler<OperationFinishedEventArgs> operationFinished = OperationFinished;
            if (operationFinished != null)
            {
                operationFinished(this, operationFinishedEventArgs);
            }
        }
    }
}
