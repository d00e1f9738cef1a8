using System;

namespace DigPilotMath.Algebra
{
    public static class Multiplication
    {
        /// <summary>
        /// The product rounded to the nearest whole number, e.g. 200 * 0.25 gives 50.
        /// </summary>
        public static int Multiply(int value, double factor)
        {
            return (int)Math.Round(value * factor, 0);
        }
    }
}
