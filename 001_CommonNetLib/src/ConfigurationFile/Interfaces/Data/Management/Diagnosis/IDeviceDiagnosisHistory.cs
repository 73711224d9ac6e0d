/*
 * A diagnosis history under a unique id; its maximum messages, newest message, last message and
 * first message buffer are each an id reference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis
{
    public interface IDeviceDiagnosisHistory
    {
        string UniqueId { get; }
        IIdReference MaximumMessages { get; }
        IIdReference NewestMessage { get; }
        IIdReference LastMessage { get; }
        IIdReference FirstMessageBuffer { get; }
    }
}
