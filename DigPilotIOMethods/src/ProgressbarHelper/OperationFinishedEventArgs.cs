/*
 * Carries the outcome, Success or Failed, that ProgressWatcher.OnOperationFinished passes to its
 * listeners when a watched operation ends.
 */
using System;

namespace DigPilotIOMethods.ProgressbarHelper
{
    /// <summary>
    /// How a watched operation ended.
    /// </summary>
    public class OperationFinishedEventArgs : EventArgs
    {
        public enum ResultEnum
        {
            Success,
            Failed
        }

        public OperationFinishedEventArgs(ResultEnum result)
        {
            Result = result;
        }

        /// <summary>
        /// Fixed once the constructor sets it.
        /// </summary>
        public ResultEnum Result { get; private set; }
    }
}
