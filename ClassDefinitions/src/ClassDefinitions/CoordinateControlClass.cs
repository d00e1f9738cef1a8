using System;
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A coordinate control taken on a machine: the residuals measured on each benchmark, in metres.
    /// Index i of XDifference, YDifference and ZDifference belongs to benchmark i.
    /// </summary>
    public class CoordinateControlClass
    {
        public string MachineName { get; set; }

        public DateTimeDP TimeTaken { get; set; }

        public UserClass User { get; set; }

        public double[] XDifference { get; set; }

        public double[] YDifference { get; set; }

        public double[] ZDifference { get; set; }

        /// <summary>
        /// The horizontal distance between the measured and the known position of benchmark i.
        /// </summary>
        public double GetHorisontalOffset(int i)
        {
            return Math.Sqrt(XDifference[i] * XDifference[i] + YDifference[i] * YDifference[i]);
        }
    }
}
