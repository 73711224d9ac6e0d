/*
 * Describes one diagnosis message history by a unique id and four id references, named for maximum
 * messages, newest message, last message and first message buffer. It holds only those references,
 * not the values they lead to, and the constructor sets them once.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Diagnosis
{
    public class DeviceDiagnosisHistory : IDeviceDiagnosisHistory
    {
        public DeviceDiagnosisHistory(string uniqueId, IIdReference maximumMessages, IIdReference newestMessage,
            IIdReference lastMessage, IIdReference firstMessageBuffer)
        {
            UniqueId = uniqueId;
            MaximumMessages = maximumMessages;
            NewestMessage = newestMessage;
            LastMessage = lastMessage;
            FirstMessageBuffer = firstMessageBuffer;
        }

        public string UniqueId { get; }

        public IIdReference MaximumMessages { get; }

        public IIdReference NewestMessage { get; }

        public IIdReference LastMessage { get; }

        public IIdReference FirstMessageBuffer { get; }
    }
}
