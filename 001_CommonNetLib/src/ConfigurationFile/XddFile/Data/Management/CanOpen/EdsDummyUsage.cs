/*
 * Records seven independent boolean flags, Dummy0001 through Dummy0007, for an EDS device. The
 * constructor takes them in numeric order and copies each one into its get-only property.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen
{
    public class EdsDummyUsage : IEdsDummyUsage
    {
        /// <summary>
        /// All seven parameters are bools in the same order, so a misplaced argument still
        /// compiles.
        /// </summary>
        public EdsDummyUsage(bool dummy0001, bool dummy0002, bool dummy0003, bool dummy0004, bool dummy0005,
            bool dummy0006, bool dummy0007)
        {
            Dummy0001 = dummy0001;
            Dummy0002 = dummy0002;
            Dummy0003 = dummy0003;
            Dummy0004 = dummy0004;
            Dummy0005 = dummy0005;
            Dummy0006 = dummy0006;
            Dummy0007 = dummy0007;
        }

        public bool Dummy0001 { get; }

        public bool Dummy0002 { get; }

        public bool Dummy0003 { get; }

        public bool Dummy0004 { get; }

        public bool Dummy0005 { get; }

        public bool Dummy0006 { get; }

        public bool Dummy0007 { get; }
    }
}
