using System.Windows;

namespace CommonNetLib.Controls.Magnifier
{
    /// <summary>
    /// A line segment between two points; == compares both end points exactly.
    /// </summary>
    internal struct Segment
    {
        public Point Start;
        public Point End;

        public static bool operator ==(Segment s1, Segment s2) => s1.Start == s2.Start && s1.End == s2.End;

        public static bool operator !=(Segment s1, Segment s2) => !(s1 == s2);

        public override bool Equals(object obj) => obj is Segment other && this == other;

        public override int GetHashCode() => Start.GetHashCode() ^ End.GetHashCode();
    }
}
