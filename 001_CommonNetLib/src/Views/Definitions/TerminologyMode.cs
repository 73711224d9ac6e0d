/*
 * Terminology modes; Unknown is zero, the default value.
 */
namespace CommonNetLib.Views.Definitions
{
    public enum TerminologyMode
    {
        Unknown,
        EposStudio,
    }
}
