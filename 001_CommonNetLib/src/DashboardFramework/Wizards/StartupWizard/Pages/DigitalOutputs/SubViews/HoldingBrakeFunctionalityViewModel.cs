/*
 * Wraps a HoldingBrakeViewModel as the sub view for an output with holding brake functionality.
 * The inner view model is created lazily once Axis and ParameterDictionary are set, and
 * Initialize, Release and Show pass through to it around the base calls.
 */
using CommonNetLib.DashboardFramework.Controls.HoldingBrake;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.SubViews
{
    public class HoldingBrakeFunctionalityViewModel : DigitalOutputViewModel
    {
        private HoldingBrakeViewModel _holdingBrakeViewModel;

        #region Constructor

        public HoldingBrakeFunctionalityViewModel()
            : base("HoldingBrakeFunctionalityViewModel")
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Axis and ParameterDictionary must both be set before HoldingBrakeViewModel is first
        /// read; until then the getter returns null.
        /// </summary>
        public AxisProxy Axis {
            get; set;
        }

        public ParameterDictionaryProxy ParameterDictionary {
            get; set;
        }

        /// <summary>
        /// Creates the inner view model on first read and keeps it; if either value is missing or
        /// the factory returns null, the getter returns null and tries again on the next read.
        /// </summary>
        public HoldingBrakeViewModel HoldingBrakeViewModel
        {
            get
            {
                // Lazy creation only in case, that all mendantory bags are filled.
                if (_holdingBrakeViewModel == null) {
                    if (Axis != null && ParameterDictionary != null) {
                        var viewModel = CreateHoldingBrakeViewModel(ParameterDictionary, Axis);
                        if (viewModel != null) {
                            HoldingBrakeViewModel = viewModel;
                            // The parent is set right after creation through the setter, so the
                            // inner view model is linked to this sub view before its first use.
                            HoldingBrakeViewModel.InitParent(this, false);
                        }
                    }
                }
                return _holdingBrakeViewModel;
            }

            set
            {
                _holdingBrakeViewModel = value;
            }
        }

        #endregion Properties

        #region IProcessDataUiElement

        /// <summary>
        /// In Minimized mode the inner view model is initialized first, and a failure there skips
        /// base.Initialize.
        /// </summary>
        public override bool Initialize(object source, DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            // Starts at true; in Minimized mode the holding brake view model must also
            // initialize before base.Initialize runs.
            var result = true;

            if (mode == DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Minimized)
            {
                result = HoldingBrakeViewModel.Initialize(source, mode);
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        #endregion IProcessDataUiElement

        #region IProcessDataUiElement

        /// <summary>
        /// The inner view model is released before base.Release, which runs only if that release
        /// succeeded.
        /// </summary>
        public override bool Release(object source, DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            var result = true;

            result &= HoldingBrakeViewModel.Release(source, mode);

            if (result)
            {
                result = base.Release(source, mode);
            }

            return result;
        }
        #endregion IProcessDataUiElement

        #region IUiElementPresentation

        /// <summary>
        /// The base is shown first; the inner view model is shown only when the base succeeded and
        /// its IsValid is true, otherwise the base result is returned as it is.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();

            // Show view only, when measurement configuration is valid.
            if (result && HoldingBrakeViewModel.IsValid)
            {
                result = HoldingBrakeViewModel.Show();
            }

            return result;
        }
        #endregion
        /// <summary>
        /// Overridable factory so derived classes can supply another holding brake view model for
        /// the same dictionary and axis.
        /// </summary>
        protected virtual HoldingBrakeViewModel CreateHoldingBrakeViewModel(ParameterDictionaryProxy parameterDictionary, AxisProxy axisProxy)
        {
            return new HoldingBrakeViewModel(parameterDictionary, axisProxy);
        }

    }
}
