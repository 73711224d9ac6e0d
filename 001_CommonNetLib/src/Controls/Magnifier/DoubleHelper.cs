/*
 * Compares doubles and WPF geometry values with a tolerance that grows with the size of the
 * operands, and tests for NaN by reading the raw bits.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;


namespace CommonNetLib.Controls.Magnifier
{
internal static class DoubleHelper
{
    /// <summary>
    /// Overlaps a double and a ulong at offset 0 so that IsNaN can read the IEEE 754 bit pattern.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct NanUnion
    {
        [FieldOffset(0)]
        internal double DoubleValue;
        [FieldOffset(0)]
        internal ulong UintValue;
    }

    public static bool AreVirtuallyEqual(double d1, double d2)
    {
        if (double.IsPositiveInfinity(d1))
        {
            return double.IsPositiveInfinity(d2);
        }
        if (double.IsNegativeInfinity(d1))
        {
            return double.IsNegativeInfinity(d2);
        }
        if (IsNaN(d1))
        {
            return IsNaN(d2);
        }

        double difference = d1 - d2;
        // The tolerance grows with magnitude and has a floor. Comparing 0 with 5e-15 gives an
        // epsilon near 1e-14, so the two count as equal. A finite d1 against an infinite or NaN d2
        // gives false, because both comparisons fail.
        double epsilon = 1e-15 * (Math.Abs(d1) + Math.Abs(d2) + 10.0);

        return ((-epsilon < difference) && (epsilon > difference));
    }


    public static bool AreVirtuallyEqual(Size s1, Size s2)
    {
        return (AreVirtuallyEqual(s1.Width, s2.Width) && AreVirtuallyEqual(s1.Height, s2.Height));
    }

    public static bool AreVirtuallyEqual(Point p1, Point p2)
    {
        return (AreVirtuallyEqual(p1.X, p2.X) && AreVirtuallyEqual(p1.Y, p2.Y));
    }

    public static bool AreVirtuallyEqual(Rect r1, Rect r2)
    {
        return (AreVirtuallyEqual(r1.TopLeft, r2.TopLeft) && AreVirtuallyEqual(r1.BottomRight, r2.BottomRight));
    }

    public static bool AreVirtuallyEqual(Vector v1, Vector v2)
    {
        return (AreVirtuallyEqual(v1.X, v2.X) && AreVirtuallyEqual(v1.Y, v2.Y));
    }

    /// <summary>
    /// Uses == on Segment directly, with no tolerance.
    /// </summary>
    public static bool AreVirtuallyEqual(Segment s1, Segment s2)
    {
        return (s1 == s2);
    }

    public static bool IsNaN(double value)
    {
        NanUnion t;
        t.UintValue = 0;
        t.DoubleValue = value;

        ulong exp = t.UintValue & 0xFFF0000000000000;
        ulong sig = t.UintValue & 0x000FFFFFFFFFFFFF;

        // NaN means every exponent bit is set, with either sign, and the fraction is nonzero.
        // Infinities have a zero fraction, so they are excluded.
        return (((exp == 0x7FF0000000000000) || (exp == 0xFFF0000000000000)) && (sig != 0));
    }
}
}
