using System;

namespace Helper
{
    /// <summary>
    /// Floating-point comparisons with one absolute tolerance.
    /// </summary>
    public static class epsilon
    {
        public const double Tolerance = 1e-6;

        public static bool AreEqual(this double a, double b)
        {
            return Math.Abs(a - b) <= Tolerance;
        }

        public static bool IsZero(this double a)
        {
            return Math.Abs(a) <= Tolerance;
        }

        /// <summary>True when a is larger than b by more than the tolerance.</summary>
        public static bool Greater(double a, double b)
        {
            return a - b > Tolerance;
        }
    }
}
