/*
 * Drives the plot panel of the velocity tuning page. A TestSignalViewModel, assigned from outside,
 * decides whether the panel is enabled and which fixed Y range applies. Without one, the panel is
 * disabled and fixed scaling reports failure. SetInitialScaling asks the overridable
 * GetFixMinMaxScaling for a range and a unit, then pins each recorder channel whose active
 * variable has that unit to the range.
 */
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.ManagedProxy.RegulationTuningManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Plot
{
    public class VelocityRecorderPanelViewModel: RegulationRecorderPanelViewModel
    {

        private TestSignalViewModel _testSignalViewModel;

        /// <summary>
        /// Both proxies go straight to the base class; the constructor only adds the registration
        /// of the velocity tuning help topic.
        /// </summary>
        public VelocityRecorderPanelViewModel(RegulationTuningManagerProxy tuningManager, DataRecorderManagerProxy dataRecorderManager)
            : base(tuningManager,
                   dataRecorderManager)
        {
            HelpIdDefinitionsDevice helpId = new HelpIdDefinitionsDevice();
            SetHelpId(48,
                      helpId.HelpTargetWizardRegulationTuning,
                      helpId.HelpSubTargetWizardRegulationTuningVelocity,
                      0);
        }

        public TestSignalViewModel TestSignalViewModel
        {
            get { return _testSignalViewModel; }
            // Each assignment, null included, recomputes IsEnabled, so the panel turns on or off
            // as the test signal appears or disappears.
            set
            {
                _testSignalViewModel = value;
                InitEnableState();
            }
        }

        /// <summary>
        /// With no test signal view model set, the ref arguments are left untouched and false is
        /// returned. Otherwise the test signal fills in min, max and unit, and its result is
        /// returned.
        /// </summary>
        protected override bool GetFixMinMaxScaling(ref double minValue,
                                                    ref double maxValue,
                                                    ref string scalingUnit)
        {
            bool success = false;
            if (TestSignalViewModel != null)
            {
                success = TestSignalViewModel.GetFixMinMaxScaling(ref minValue,
                                                                  ref maxValue,
                                                                  ref scalingUnit);
            }

            return success;
        }

        protected override void SetInitialScaling()
        {

            DataRecorderConfigurationProxy configuration = GetRecorderConfiguration();
            string unit = string.Empty;
            double minimum = 0.0,
                   maximum = 0.0;

            // Example: if the test signal reports -100 to 100 in some unit U, each channel whose
            // active variable is in U gets autoscale switched off and a fixed axis of -100 to 100.
            // Channels in other units keep their scaling, and so do all channels when no range is
            // available.
            if (GetFixMinMaxScaling(ref minimum,
                                    ref maximum,
                                    ref unit))
            {
                foreach (DataRecorderChannelProxy channel in configuration.Channels)
                {
                    if (GetActiveVariableUnit(channel.ChannelIndex) == unit)
                    {
                        SetSelectedCurveAutoscale(channel.ChannelIndex, false);
                        SetYAxisMinMaxScaling(channel.ChannelIndex,
                                              minimum,
                                              maximum);
                    }
                }
            }
        }

        private void InitEnableState()
        {
            // Recorder panel state (active/inactive) depends on availability of test signal view model
            IsEnabled = (TestSignalViewModel != null);
        }

    }
}
