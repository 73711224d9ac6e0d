/*
 * Backs an advanced SSI settings panel with editors for the drive's SSI encoder init-time and
 * timeout parameters plus a child refresh-frequency view model. Initialize works in a fixed order
 * and stops at the first failure: it binds the init-time parameter, then the timeout parameter,
 * then initializes the child, then the base. Show then loads current values into the valid editors
 * and shows the child, so Initialize must run first for the editors to hold a parameter. The
 * editors and the child are created lazily on first access, with this object as their parent.
 */
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    public class SsiAdvancedRev1ViewModel : UiElementViewModel
    {
        private readonly SensorSelectionItem _sensorSelectionItem;

        private ParameterEditViewModel _ssiPowerUpTimeViewModel;
        private ParameterEditViewModel _ssiTimeoutTimeViewModel;

        private ParameterEntryProxy _ssiPowerUpTimeParameter;
        private ParameterEntryProxy _ssiTimeoutTimeParameter;

        private SsiRefreshFrequencyViewModel _ssiRefreshFrequencyViewModel;

        public SsiAdvancedRev1ViewModel(SensorSelectionItem sensorSelectionItem)
            : base("SsiAdvancedRev1ViewModel")
        {
            _sensorSelectionItem = sensorSelectionItem;
        }

        public SsiRefreshFrequencyViewModel SsiRefreshFrequencyViewModel => _ssiRefreshFrequencyViewModel ?? (_ssiRefreshFrequencyViewModel = CreateSsiRefreshFrequencyViewModel());

        /// <summary>
        /// Empty until InitSsiPowerUpTimeViewModel has found the parameter; after that it is the
        /// parameter's label passed through SsiLabelHelper.RemoveSSIprefix.
        /// </summary>
        public string LabelSsiPowerUpTime
        {
            get
            {
                var result = string.Empty;
                if (_ssiPowerUpTimeParameter != null)
                {
                    result = SsiLabelHelper.RemoveSSIprefix(_ssiPowerUpTimeParameter.Label);
                }

                return result;
            }
        }

        public string LabelSsiTimeoutTime
        {
            get
            {
                var result = string.Empty;
                if (_ssiTimeoutTimeParameter != null)
                {
                    result = SsiLabelHelper.RemoveSSIprefix(_ssiTimeoutTimeParameter.Label);
                }

                return result;
            }
        }

        public ParameterEditViewModel SsiPowerUpTimeViewModel => _ssiPowerUpTimeViewModel ?? (_ssiPowerUpTimeViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel SsiTimeoutTimeViewModel => _ssiTimeoutTimeViewModel ?? (_ssiTimeoutTimeViewModel = CreateParameterEditViewModel());

        /// <summary>
        /// Both editors share this setup; their labels are hidden here and exposed separately
        /// through LabelSsiPowerUpTime and LabelSsiTimeoutTime.
        /// </summary>
        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            var viewModel = new ParameterEditViewModel();
            viewModel.InitParent(this, false);
            viewModel.ShowLabel = false;
            return viewModel;
        }

        /// <summary>
        /// Fails when there is no selection item or no connector. The parameter found through
        /// SsiEncoderInitTime is cached, so a repeated Initialize skips the search and only rebinds
        /// the editor with InitModel.
        /// </summary>
        private bool InitSsiPowerUpTimeViewModel()
        {
            var result = false;
            if (_sensorSelectionItem?.Connector != null)
            {
                if (_ssiPowerUpTimeParameter == null)
                {
                    var dcsDeviceDrive = _sensorSelectionItem.DcsDeviceDrive;
                    result = _sensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderInitTime.Index, dcsDeviceDrive.SsiEncoderInitTime.SubIndex, out _ssiPowerUpTimeParameter);
                }
                else
                {
                    result = true;
                }
            }

            if (result)
            {
                result = SsiPowerUpTimeViewModel.InitModel(_ssiPowerUpTimeParameter);
            }

            return result;
        }

        /// <summary>
        /// Same pattern for the timeout parameter: search once, cache it, then bind
        /// SsiTimeoutTimeViewModel to it.
        /// </summary>
        private bool InitSsiTimeoutTimeViewModel()
        {
            var result = false;
            if (_sensorSelectionItem?.Connector != null)
            {
                if (_ssiTimeoutTimeParameter == null)
                {
                    var dcsDeviceDrive = _sensorSelectionItem.DcsDeviceDrive;
                    result = _sensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderTimeoutTime.Index, dcsDeviceDrive.SsiEncoderTimeoutTime.SubIndex, out _ssiTimeoutTimeParameter);
                }
                else
                {
                    result = true;
                }
            }

            if (result)
            {
                result = SsiTimeoutTimeViewModel.InitModel(_ssiTimeoutTimeParameter);
            }

            return result;
        }

        /// <summary>
        /// base.Initialize runs last and only after every SSI part has succeeded.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = InitSsiPowerUpTimeViewModel();
            if (result)
            {
                result = InitSsiTimeoutTimeViewModel();
            }

            if (result)
            {
                result = SsiRefreshFrequencyViewModel.Initialize(this, mode);
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        /// <summary>
        /// An editor that is not valid is skipped rather than failing Show, but a failed
        /// InitModelData stops the remaining steps, including showing the refresh-frequency child.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();
            if (result && SsiPowerUpTimeViewModel.IsValid)
            {
                result = SsiPowerUpTimeViewModel.InitModelData();
            }

            if (result && SsiTimeoutTimeViewModel.IsValid)
            {
                result = SsiTimeoutTimeViewModel.InitModelData();
            }

            if (result)
            {
                result = SsiRefreshFrequencyViewModel.Show();
            }

            return result;
        }

        private SsiRefreshFrequencyViewModel CreateSsiRefreshFrequencyViewModel()
        {
            var viewModel = new SsiRefreshFrequencyViewModel(_sensorSelectionItem);
            viewModel.InitParent(this, false);
            return viewModel;
        }
    }
}
