/*
 * Lists dereferencing choices, Clone or CopyReference; Unknown is value zero.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    public enum DereferencingType
    {
        Unknown,

        Clone,

        CopyReference
    }
}
