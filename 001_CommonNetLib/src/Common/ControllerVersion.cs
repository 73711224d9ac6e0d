/*
 * Holds four 16-bit controller version numbers and compares them by value, so two instances are
 * equal exactly when all four numbers match.
 */
namespace CommonNetLib.Common
{
    public class ControllerVersion
    {
        public ushort HardwareVersion { get; set; }
        public ushort SoftwareVersion { get; set; }
        public ushort ApplicationNumber { get; set; }
        public ushort ApplicationVersion { get; set; }

        public override bool Equals(object obj)
        {
            // A null or a non-ControllerVersion object becomes null here and compares unequal.
            return Equals(obj as ControllerVersion);
        }

        private bool Equals(ControllerVersion other)
        {
            return other != null &&
                   this.HardwareVersion == other.HardwareVersion &&
                   this.SoftwareVersion == other.SoftwareVersion &&
                   this.ApplicationNumber == other.ApplicationNumber &&
                   this.ApplicationVersion == other.ApplicationVersion;
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so with every field 1: 17^1=16, 272^1=273,
            // 4641^1=4640.
            return unchecked(((this.HardwareVersion * 17 ^ this.SoftwareVersion) * 17 ^ this.ApplicationNumber) * 17 ^ this.ApplicationVersion);
        }
    }
}
