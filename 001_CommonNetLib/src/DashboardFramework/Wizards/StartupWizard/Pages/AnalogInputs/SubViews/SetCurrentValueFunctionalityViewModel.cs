/*
 * Supplies the view model for the SetCurrentValue analog-input functionality. It lazily builds a
 * setpoint sub-view-model in Current mode and owns a checkbox that stands for
 * CyclicSyncTorqueMode. Checkbox IsChecked changes are reported as (mode, checked) through
 * OperationModeActivatorCheckedChanged. The owner pushes the page-wide mode back in through
 * SetOperationModeActivatorSelection, so only the activator matching the chosen mode stays
 * checked.
 */
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Controls.AnalogInput;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.Themes;
using System;
using System.ComponentModel;
 
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.SubViews
{
	/// <summary>
    /// Provides the predefined setting of the SetCurrentValue AnalogInput functionality.
     /// </summary>
    public class SetCurrentValueFunctionalityViewModel : AnalogInputViewModel
    {
        #region Public

        #region Properties

        /// <summary>
        /// Built on first access. When no axis proxy was given the result is null, and because null
        /// is not cached, the build is retried on every access.
        /// </summary>
        public AnalogInputSetpointFunctionViewModel AnalogInputSetpointFunctionViewModel
        {
            get { return _analogInputSetpointFunctionViewModel ?? (_analogInputSetpointFunctionViewModel = CreateSetValueCurrentFunctionViewModel()); }
        }

        public ParameterCheckBoxViewModel OperationModeActivatorViewModel
        {
            // Created on first access; the constructor touches it first, so it exists before any
            // handler is attached.
            get { return _operationModeActivatorViewModel ?? (_operationModeActivatorViewModel = new ParameterCheckBoxViewModel()); }
        }

        /// <summary>
        /// Set by the owner after construction; while it is null, checkbox changes are not
        /// reported.
        /// </summary>
        public Action<Cia402OperationMode, bool> OperationModeActivatorCheckedChanged { get; set; }

        #endregion

        #endregion

        #region Members

        /// <summary>
        /// The single mode this activator represents; every reported change carries this value.
        /// </summary>
        private const Cia402OperationMode ViewModelOperationMode = Cia402OperationMode.CyclicSyncTorqueMode;

        private readonly ParameterDictionaryProxy _parameterDictionaryProxy;
        private readonly AxisProxy _axisProxy;

        private AnalogInputSetpointFunctionViewModel _analogInputSetpointFunctionViewModel;
        private ParameterCheckBoxViewModel _operationModeActivatorViewModel;

        #endregion

        #region Public Methods

        #region Constructor

        public SetCurrentValueFunctionalityViewModel(AxisProxy axisProxy, ParameterDictionaryProxy parameterDictionaryProxy, string label)
            : base(label)
        {
            // Stored for the lazy creation of the setpoint view model.
            _axisProxy = axisProxy;
            _parameterDictionaryProxy = parameterDictionaryProxy;

            OperationModeActivatorViewModel.Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelActivateCyclicSyncTorqueMode];
            OperationModeActivatorViewModel.ToolTip = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelActivateCyclicSyncTorqueModeToolTip];
            // Only IsChecked changes are forwarded by the handler, so the Label and ToolTip
            // assignments above are not reported.
            OperationModeActivatorViewModel.PropertyChanged += new PropertyChangedEventHandler(OnOperationModeActivatorViewModel_PropertyChanged);
        }

        #endregion

        public override bool Show()
        {
            // The non-short-circuit & runs InitModelData even when base.Show fails. The result is
            // true only if both calls succeed.
            return base.Show() &
                OperationModeActivatorViewModel.InitModelData();
        }

        /// <summary>
        /// The first call may build the setpoint view model through the getter; it returns quietly
        /// when no axis proxy exists.
        /// </summary>
        public void ResetInvalidValues()
        {
            if (AnalogInputSetpointFunctionViewModel == null)
                return;
            AnalogInputSetpointFunctionViewModel.ResetInvalidValues();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The new view model is parented to this item, initialized in Maximized mode, and shown
        /// before being cached.
        /// </summary>
        private AnalogInputSetpointFunctionViewModel CreateSetValueCurrentFunctionViewModel()
        {
            AnalogInputSetpointFunctionViewModel viewModel = null;
            if (_axisProxy != null)
            {
                viewModel = CreateSetValueCurrentFunctionViewModel(_axisProxy, _parameterDictionaryProxy, AnalogInputSetpointFunctionViewModel.ESetValueFunctionality.Current);
                viewModel.InitParent(this, false);
                viewModel.Initialize(this, UiElementInitializeMode.Maximized);
                viewModel.Show();
            }
            return viewModel;
        }

        /// <summary>
        /// Overridable factory for the setpoint view model.
        /// </summary>
        protected virtual AnalogInputSetpointFunctionViewModel CreateSetValueCurrentFunctionViewModel(AxisProxy axisProxy, ParameterDictionaryProxy parameterDictionary, AnalogInputSetpointFunctionViewModel.ESetValueFunctionality setValueFunctionality)
        {
            return new AnalogInputSetpointFunctionViewModel(axisProxy, parameterDictionary, setValueFunctionality);
        }

        /// <summary>
        /// Example: (CyclicSyncTorqueMode, true) checks the box, while (CyclicSyncVelocityMode,
        /// true) unchecks it, because any other mode always clears it. Any resulting IsChecked
        /// notification is forwarded through OperationModeActivatorCheckedChanged.
        /// </summary>
        public void SetOperationModeActivatorSelection(Cia402OperationMode operationMode, bool isSelected)
        {
            if (operationMode == ViewModelOperationMode)
            {
                OperationModeActivatorViewModel.IsChecked = isSelected;
            }
            else
            {
                OperationModeActivatorViewModel.IsChecked = false;
            }
        }

        /// <summary>
        /// Checks the activator unconditionally, whatever mode is active elsewhere.
        /// </summary>
        public void SetOperationModeActivatorSelection()
        {
            OperationModeActivatorViewModel.IsChecked = true;
        }
        
        /// <summary>
        /// Reports the fixed mode together with the checkbox's current state after the change.
        /// </summary>
        private void OnOperationModeActivatorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                if (OperationModeActivatorCheckedChanged != null)
                    OperationModeActivatorCheckedChanged(ViewModelOperationMode, OperationModeActivatorViewModel.IsChecked);
            }
        }

        #endregion
    }
}
