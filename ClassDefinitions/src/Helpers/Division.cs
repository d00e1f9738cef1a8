using System;

namespace DigPilotMath.Algebra
{
    public static class Division
    {
        /// <summary>
        /// The quotient rounded to the nearest whole number, e.g. 7 / 2d gives 4 (banker's
        /// rounding of Math.Round: 5 / 2d gives 2).
        /// </summary>
        public static int Divide(int dividend, double divisor)
        {
            return (int)Math.Round(dividend / divisor, 0);
        }
    }
}
