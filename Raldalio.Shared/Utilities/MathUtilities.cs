using System;

namespace Raldalio.Utilities
{
    public static class MathUtilities
    {
        /// <summary>
        /// Rounds to two decimals: 0.3333 gives 0.33.
        /// </summary>
        public static double Round2(double value)
        {
            return Math.Round(value, 2);
        }
    }
}
