/*
 * Builds one level of the command tree from a group proxy. It recursively creates child group view
 * models first and then command view models, both into one combined list. CommandGroupElements
 * filters that list down to groups for the tree's nested children.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data
{
    public class CommandGroupViewModel : CommandElementViewModel
    {
        //******************************************************************   
        //  Class Fields
        //******************************************************************           
        private readonly List<CommandElementViewModel> _commandElements;        

        public CommandGroupViewModel(CommandAnalyzerPanelTreeViewModel parent, CommandGroupProxy proxy)        
        {
            // With a null proxy, Name and the element list stay null. CommandElements then returns
            // null and CommandGroupElements throws.
            if (proxy != null)
            {
                Name = proxy.Name;
                _commandElements = new List<CommandElementViewModel>();
            
                // Subgroups are added before commands, so groups come first in CommandElements.
                // Recursion depth follows the proxy's group nesting. The parent is passed down,
                // but only command nodes get it assigned as CommandAnalyzerPanel.
                foreach (CommandGroupProxy groupProxy in proxy.CommandGroups)
                {
                    CommandElements.Add(new CommandGroupViewModel(parent, groupProxy));
                }

                foreach (AnalyzerCommandProxy commandProxy in proxy.Commands)
                {
                    // Each command is given the panel reference so that its execute command can
                    // reach ExecuteInvokeCommand.
                    CommandElements.Add(new AnalyzerCommandViewModel(commandProxy) { CommandAnalyzerPanel = parent });
                }
            }
        }
        
        // List of all CommandElements in List. They could be AnalyzerCommand or CommandGroup
        public List<CommandElementViewModel> CommandElements
        {
            get { return _commandElements; }            
        }

        //only CommandGroup elements
        public List<CommandGroupViewModel> CommandGroupElements
        {
            // A new filtered list is built on every read and keeps the order of CommandElements.
            get
            {
                //easiest was to have TreeView populated with SubGroups
                return CommandElements.OfType<CommandGroupViewModel>().ToList();
            }
        }
    }
}
