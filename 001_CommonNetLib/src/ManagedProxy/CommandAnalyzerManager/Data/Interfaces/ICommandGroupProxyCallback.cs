/*
 * Node of a command tree with a name, child groups and commands; the lists are caller-provided
 * instances whose contents the implementer can change but not replace.
 */
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces
{
    public interface ICommandGroupProxyCallback
    {
        bool GetName(ref string name);
        bool GetCommandGroups(List<CommandGroupProxy> commandGroups);
        bool GetCommands(List<AnalyzerCommandProxy> commands);
    }
}
