using System.Windows.Input;
using System.Collections.ObjectModel;

using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Models;


namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Controls
{
    /// <summary>
    /// TuningModeViewModel class
    /// </summary>
    public class TuningModeViewModel : ModelBase
    {
        /// <summary>
        /// The check states of the auto and manual tuning modes.
        /// </summary>
        private ObservableCollection<bool> _tuningModeStateList = new ObservableCollection<bool> { (true), (false) };
        
        /// <summary>
        /// Relay command to handle executing the auto tuning button
        /// </summary>
        private ICommand _autoTuningClickedCommand;

        /// <summary>
        /// Relay command to handle executing the manual tuning button
        /// </summary>
        private ICommand _manualTuningClickedCommand;
        
        
        /// <summary>
        /// Gets the N-Measurement wizard dialog view model.
        /// </summary>
        public RegulationWizardViewModel RegulationWizardViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the isVisible
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the tuning mode state list.
        /// </summary>
        public ObservableCollection<bool> TuningModeStateList
        {
            get
            {
                return _tuningModeStateList;
            }
            set
            {
                // Replacing the whole collection raises a change notification, but changes to
                // single items rely on the collection's own notifications.
                _tuningModeStateList = value;
                OnPropertyChanged("TuningModeStateList");

            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TuningModeViewModel" /> class.
        /// </summary>
        /// <param name="viewModel">View model</param>
        public TuningModeViewModel(RegulationWizardViewModel viewModel)
        {
            // Holds the wizard view model without a null check. The mode commands throw if it is
            // null.
            RegulationWizardViewModel = viewModel;
        }

        //Commands
        
        
        #region * command

        /// <summary>
        /// Gets the auto tuning clicked command.
        /// </summary>
        public ICommand AutoTuningClickedCommand
        {
            get
            {
                // The command is created lazily once and is always executable. Mode switching is
                // delegated to the wizard, and this list is not updated here.
                return _autoTuningClickedCommand ?? (_autoTuningClickedCommand = new DelegateCommand(OnAutoTuningClicked, () => true));
            }
        }

        /// <summary>
        /// Gets the manual tuning clicked command.
        /// </summary>
        public ICommand ManualTuningClickedCommand
        {
            get
            {
                return _manualTuningClickedCommand ?? (_manualTuningClickedCommand = new DelegateCommand(OnManualTuningClicked, () => true));
            }
        }
        

        #endregion

        #region * command manager

        /// <summary>
        /// Called when Auto Tuning Checkbox is Checked
        /// </summary>
        private void OnAutoTuningClicked()
        {
            // Only asks the wizard to switch. Any update of TuningModeStateList has to come from
            // elsewhere.
            RegulationWizardViewModel.SetAutoTuningMode();
        }

        /// <summary>
        /// Called when Manual Tuning Checkbox is Checked
        /// </summary>
        private void OnManualTuningClicked()
        {
            RegulationWizardViewModel.SetManualTuningMode();
        }


        #endregion

    }
}
