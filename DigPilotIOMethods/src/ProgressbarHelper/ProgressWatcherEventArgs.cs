using System;

namespace DigPilotIOMethods.ProgressbarHelper
{
    /// <summary>
    /// One progress report: which step of the operation runs, how far that step is in percent
    /// and a text to show with it.
    /// </summary>
    public class ProgressWatcherEventArgs : EventArgs
    {
        /// <summary>
        /// Sequence: the operation runs through counted steps and the percentage is drawn as a
        /// bar. Time: the length is not known beforehand, and only the percentage is shown while
        /// the window refreshes itself every second.
        /// </summary>
        public enum TypeOfSequenceEnum
        {
            Sequence,
            Time
        }

        public ProgressWatcherEventArgs(int currentSequence, int percentageDoneCurrentSequence, string textToAdd,
            TypeOfSequenceEnum typeOfSequence)
        {
            CurrentSequence = currentSequence;
            PercentageDoneCurrentSequence = percentageDoneCurrentSequence;
            TextToAdd = textToAdd;
            TypeOfSequence = typeOfSequence;
        }

        public int CurrentSequence { get; set; }

        public int PercentageDoneCurrentSequence { get; set; }

        public string TextToAdd { get; set; }

        public TypeOfSequenceEnum TypeOfSequence { get; set; }
    }
}
