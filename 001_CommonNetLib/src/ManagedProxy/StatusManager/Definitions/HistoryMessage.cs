/*
 * Holds one message-history entry as plain settable properties, filled by the status manager
 * proxies from values their callback returns.
 */
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public class HistoryMessage
    {
        public HistoryMessageType Type { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string Description { get; set; }
        public List<HistoryMessageSolution> SolutionItems { get; set; }
        public ushort ErrorCode { get; set; }
    }
}
