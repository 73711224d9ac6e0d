/*
 * Shows the recorder panel of the back-EMF page. It is enabled only while a test signal view model
 * is assigned, which is checked both at construction and each time that property is set. Its
 * initial scaling replaces the fixed-range rule of the base class: channels are walked in
 * configuration order, and a channel whose unit matches the one before it takes that channel's
 * y-axis range, while others autoscale.
 */
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Plot
{
    /// <summary>
    /// View model that controls for a RecorderPanel in CommonNetLib.DashboardFramework.Wizards.RegulationWizard
    /// </summary>
    public class BackEmfRecorderPanelViewModel : RegulationRecorderPanelViewModel
    {
        private TestSignalViewModel _testSignalViewModel;

        /// <summary>
        /// Constructor for BackEmfRecorderPanelViewModel
        /// </summary>
        /// <param name="tuningManager"></param>
        /// <param name="dataRecorderManager"></param>
        public BackEmfRecorderPanelViewModel(RegulationTuningManagerProxy tuningManager,
            DataRecorderManagerProxy dataRecorderManager) : base(tuningManager, dataRecorderManager)
        {
            var cHelpId = new HelpIdDefinitionsDevice();

            // At construction no test signal view model exists yet, so the panel starts disabled.
            InitEnableState();

            SetHelpId(cHelpId.HelpTargetWizardRegulationTuning,
                cHelpId.HelpSubTargetWizardRegulationTuningBackEmfObserver);
        }

        /// <summary>
        /// Property definition of TestSignalViewModel
        /// </summary>
        /// <remarks>INotifyPropertyChanged for TestSignalViewModel will not call any change handling</remarks>
        public TestSignalViewModel TestSignalViewModel
        {
            get { return _testSignalViewModel; }
            set
            {
                _testSignalViewModel = value;
                // IsEnabled is recomputed on each assignment, so setting null disables the panel
                // again.
                InitEnableState();
            }
        }

        private void InitEnableState()
        {
            IsEnabled = (TestSignalViewModel != null);
        }

        protected override void SetInitialScaling()
        {
            // Starting with a null range makes the first channel always autoscale.
            var minMaxScaling = (FixDivAxisMinMaxScaling) null;
            var prevActiveUnit = System.String.Empty;

            var configuration = GetRecorderConfiguration();
            // Channel order matters, since each channel is compared only with the one directly
            // before it.
            foreach (var curve in configuration.Channels)
            {
                var actUnit = GetActiveVariableUnit(curve.ChannelIndex);
                // For example, with channels in volts, volts and amperes, the first autoscales,
                // the second is fixed to the first's range, and the third autoscales.
                if ((minMaxScaling != null) && (actUnit == prevActiveUnit))
                {
                    SetSelectedCurveAutoscale(curve.ChannelIndex, false);
                    SetYAxisMinMaxScaling(curve.ChannelIndex, minMaxScaling.MinValue, minMaxScaling.MaxValue);
                }
                else
                {
                    SetSelectedCurveAutoscale(curve.ChannelIndex, true);
                }
                // The range is read back after setup, so a run of same-unit channels all inherit
                // the range of the run's first channel; if the read gives null, the next channel
                // autoscales.
                minMaxScaling = GetYAxisMinMaxScaling(curve.ChannelIndex);
                prevActiveUnit = actUnit;
            }
        }
    }
}
