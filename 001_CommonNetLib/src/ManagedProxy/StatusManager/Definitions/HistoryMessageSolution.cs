/*
 * Kinds of solution a history message can carry; Unknown is zero.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum HistoryMessageSolution
    {
        Unknown,
        Diagnostic,
        Tuning,
    }
}
