/*
 * Lists engine states; Unknown is zero, so it is the default value.
 */
namespace InstallerBL.Interfaces.Definitions
{
    public enum EngineState
    {
        Unknown = 0,

        Starting,

        Ready,

        Installing,

        Modifying,

        Uninstalling,

        Layouting,
    }
}
