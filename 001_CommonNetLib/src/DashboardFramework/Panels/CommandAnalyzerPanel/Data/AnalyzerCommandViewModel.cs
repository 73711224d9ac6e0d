/*
 * Wraps an analyzer command proxy as a node in the command tree. It exposes the proxy's layer, and
 * its visible input and output parameters, which are rebuilt as new parameter view models on each
 * read. The execute command is created on first access. When run, it hands this instance to the
 * owning panel tree view model, which is assigned from outside through the inherited
 * CommandAnalyzerPanel property.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data
{
    //command ViewModel
    public class AnalyzerCommandViewModel : CommandElementViewModel
    {
        //******************************************************************   
        //  Class Fields
        //******************************************************************           
        private readonly AnalyzerCommandProxy _analyzerCommandProxy;        
        private ICommand _commandAnalyzerExecuteCommand;        

        public AnalyzerCommandViewModel(AnalyzerCommandProxy proxy)
        {
            _analyzerCommandProxy = proxy;
            // The proxy must not be null, because its Name is read here without a check. This
            // differs from AnalyzerParameterViewModel, which tolerates a null proxy.
            Name = proxy.Name;
        }

        //******************************************************************   
        //  Class Properties
        //******************************************************************        
        public AnalyzerCommandProxy Command
        {            
            get {return _analyzerCommandProxy; }                    
        }
     
        public AnalyzerLayer Layer
        {
            get
            {                
                return _analyzerCommandProxy.Layer;
            }
        }
        
        public List<AnalyzerParameterViewModel> InputParameters
        {
            get
            {
                var analyzerParameterProxies = new List<AnalyzerParameterViewModel>();

                // A new list of new view models is built on every get, and parameters whose
                // IsVisible is false are skipped. Values written through a view model's Value
                // reach the proxy, but ValueFormat and Layer set on one returned instance are lost
                // on the next read.
                foreach(AnalyzerParameterProxy parameter in _analyzerCommandProxy.GetParameters(AnalyzerParameterDirection.In))
                {
                    if (parameter.IsVisible)
                    {
                        analyzerParameterProxies.Add(new AnalyzerParameterViewModel(parameter));                     
                    }                                        
                }
                return analyzerParameterProxies;
            }            
        }

        public List<AnalyzerParameterViewModel> OutputParameters
        {
            get
            {
                var analyzerParameterProxies = new List<AnalyzerParameterViewModel>();

                // Filters the same way as InputParameters, but for the Out direction, so
                // parameters with any other direction appear in neither list.
                foreach (AnalyzerParameterProxy parameter in _analyzerCommandProxy.GetParameters(AnalyzerParameterDirection.Out))
                {
                    if (parameter.IsVisible)
                    {
                                             
                        analyzerParameterProxies.Add(new AnalyzerParameterViewModel(parameter));
                    }                   
                }

                return analyzerParameterProxies;
            }
        }

        //create command which is not constructed at view model instantiation time
        public ICommand ClickExecuteCommand
        {
            get
            {
                // The command is built once and then cached in the field. Its can-execute
                // predicate always returns true, so the command itself never disables the bound
                // control.
                return _commandAnalyzerExecuteCommand ?? (_commandAnalyzerExecuteCommand = new DelegateCommand(OnCommandExecuted, () => true));
            }
        }

        private void OnCommandExecuted()
        {
            // A node built without a panel reference does nothing when clicked, instead of
            // throwing.
            if (CommandAnalyzerPanel != null)
            {
                CommandAnalyzerPanel.ExecuteInvokeCommand(this);
            }
        }
    }
}
