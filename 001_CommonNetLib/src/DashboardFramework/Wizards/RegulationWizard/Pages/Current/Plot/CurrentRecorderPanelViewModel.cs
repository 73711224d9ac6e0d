/*
 * Recorder panel of the current page. It depends on an attached test signal view model: without
 * one it stays disabled, and with one it takes the plot's fixed minimum, maximum and unit from
 * that view model.
 */
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Plot
{
    public class CurrentRecorderPanelViewModel : RegulationRecorderPanelViewModel
    {
        #region Constructors

        public CurrentRecorderPanelViewModel( RegulationTuningManagerProxy tuningManager, DataRecorderManagerProxy dataRecorderManager )
            : base( tuningManager, dataRecorderManager )
        {
            var helpDefDevice = new HelpIdDefinitionsDevice();
            // The test signal view model is still null here, so every new panel starts disabled
            // until the setter assigns one.
            InitEnableState();
            SetHelpId(48, helpDefDevice.HelpTargetWizardRegulationTuning, helpDefDevice.HelpSubTargetWizardRegulationTuningCurrent, 0);
        }

        #endregion

        #region Properties

        public TestSignalViewModel TestSignalViewModel
        {
            get { return _testSignalViewModel; }
            set
            {
                // Enable state is recomputed on every assignment; setting null disables the panel
                // again.
                _testSignalViewModel = value;
                InitEnableState();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false and leaves the ref values unchanged when no test signal view model is
        /// attached.
        /// </summary>
        protected override bool GetFixMinMaxScaling( ref double minValue, ref double maxValue, ref string scalingUnit )
        {
            var returnValue = false;
            if ( TestSignalViewModel != null )
            {
                returnValue = TestSignalViewModel.GetFixMinMaxScaling( ref minValue, ref maxValue, ref scalingUnit );
            }

            return returnValue;
        }

        private void InitEnableState()
        {
            IsEnabled = TestSignalViewModel != null;
        }
        #endregion

        #region Members

        private TestSignalViewModel _testSignalViewModel;

        #endregion
    }
}
