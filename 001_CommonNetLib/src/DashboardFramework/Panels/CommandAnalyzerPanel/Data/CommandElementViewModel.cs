/*
 * Base class for nodes in the command analyzer tree. It holds a display name, the owning panel
 * tree view model, and selection and expansion flags that raise property-change notifications for
 * binding.
 */
using CommonNetLib.MvvmFramework.Models;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data
{
    public class CommandElementViewModel : ModelBase
    {
        //******************************************************************   
        //  Class Fields
        //******************************************************************               
        private bool _isExpanded;
        private bool _isSelected;
        public string Name { get; set; }       

        /// <summary>
        /// This property raises no change notification and stays null unless assigned.
        /// CommandGroupViewModel assigns it on command nodes, and AnalyzerCommandViewModel reads it
        /// when executing.
        /// </summary>
        public CommandAnalyzerPanelTreeViewModel CommandAnalyzerPanel
        {
            get;
            set;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // The notification is raised on every set, even when the value has not changed.
                OnPropertyChanged("IsSelected");
            }
        }
        
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {                
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
    }
}
