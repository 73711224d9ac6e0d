using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.DashboardFramework.Controls.HoldingBrake;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.SubViews
{
    /// <summary>
    /// the view model class for holding brake functionality in the input & output panel
    /// </summary>
    public class HoldingBrakeFunctionalityViewModel : UiElementViewModel
    {
        #region Fields

        private readonly AxisProxy _axisProxy;

        private HoldingBrakeViewModel _holdingBrakeViewModel;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The label is fixed at construction; later changes to the output or functionality text
        /// are not reflected.
        /// </summary>
        public HoldingBrakeFunctionalityViewModel(AxisProxy axisProxy, string outputLabel, string functionalityLabel)
            : base("HoldingBrakeFunctionalityViewModel")
        {
            _axisProxy = axisProxy;
            Label = FormatLabel(outputLabel, functionalityLabel);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets AxisProxy
        /// </summary>
        public AxisProxy AxisProxy { get { return _axisProxy; } }

        /// <summary>
        /// Gets AxisInfo
        /// </summary>
        public IAxisInfo AxisInfo { get { return AxisProxy != null ? AxisProxy.AxisInfo : null; } }

        /// <summary>
        /// Gets whether holding brake output is supported by this axis definition
        /// </summary>
        public bool IsHoldingBrakeSupported
        {
            get
            {
                var result = false;

                // The getter creates the inner view model on first use, so this check never fails;
                // support stays false only if the inner model reports false.
                if (HoldingBrakeViewModel != null)
                {
                    result = HoldingBrakeViewModel.IsHoldingBrakeSupported;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets HoldingBrakeViewModel
        /// </summary>
        public HoldingBrakeViewModel HoldingBrakeViewModel
        {
            get
            {
                // Created lazily on first access and then reused, so Initialize, Release, Show and
                // Hide all act on the same instance. A null AxisProxy is passed through as is.
                return _holdingBrakeViewModel ?? (_holdingBrakeViewModel = new HoldingBrakeViewModel(AxisProxy));
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Initialize method of element
        /// </summary>
        /// <param name="source">source of initialize</param>
        /// <param name="mode">initialize mode</param>
        /// <returns>initialize success</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = false;
            // Only the maximized view hosts the brake control, so other modes skip the inner model
            // and count as successful.
            if (mode == UiElementInitializeMode.Maximized)
            {
                if (HoldingBrakeViewModel != null)
                {
                    result = HoldingBrakeViewModel.Initialize(source, mode);
                }
            }
            else
            {
                result = true;
            }

            // The base initialization runs only if the inner model succeeded, so a failed brake
            // model leaves this element uninitialized.
            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        /// <summary>
        /// Release method of element
        /// </summary>
        /// <param name="source">source of release</param>
        /// <param name="mode">release mode</param>
        /// <returns>release success</returns>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // This mirrors Initialize: the inner model is released only in maximized mode. Its
            // result is ignored, so the base result alone decides success.
            if (mode == UiElementInitializeMode.Maximized)
            {
                if (HoldingBrakeViewModel != null)
                {
                    HoldingBrakeViewModel.Release(source, mode);
                }
            }
            return base.Release(source, mode);
        }

        /// <summary>
        /// Formats the text of the label of this view model
        /// </summary>
        /// <param name="outputLabel">Label of output</param>
        /// <param name="functionalityLabel">Label of functionality</param>
        /// <returns>The formatted text</returns>
        private string FormatLabel(string outputLabel, string functionalityLabel)
        {
            var result = outputLabel;
            // Example: "DO1" and "Brake" give "DO1 - Brake"; "DO1" and null give "DO1"; null and
            // "Brake" give "Brake".
            if (!string.IsNullOrEmpty(outputLabel) && !string.IsNullOrEmpty(functionalityLabel))
            {
                // add separator if outputLabel is present and functionalityLabel is present
                result += " - ";
            }
            result += functionalityLabel;
            return result;
        }

        /// <summary>
        /// Updates the functionality of the view model
        /// </summary>
        public void UpdateFunctionality()
        {
            if (HoldingBrakeViewModel != null)
            {
                HoldingBrakeViewModel.UpdateFunctionalitySupport();
            }
        }

        /// <summary>
        /// Resets all invalid values of this view model to their defaults
        /// </summary>
        public void ResetInvalidValues()
        {
            // The backing field is used on purpose so that a reset never creates the inner model
            // just to reset it.
            if (_holdingBrakeViewModel != null)
            {
                _holdingBrakeViewModel.ResetInvalidValues();
            }
        }

        /// <summary>
        /// Makes this viewModel visible.
        /// </summary>
        /// <returns>sucessfully shown?</returns>
        public override bool Show()
        {
            // The visibility check keeps repeated Show calls from showing the inner model more
            // than once.
            if (!IsVisible)
            {
                if (HoldingBrakeViewModel != null)
                {
                    HoldingBrakeViewModel.Show();
                }
            }
            return base.Show();
        }

        /// <summary>
        /// Makes this viewModel invisible.
        /// </summary>
        /// <returns>sucessfully hidden?</returns>
        public override bool Hide()
        {
            // The inner model is hidden only on a visible-to-hidden transition, matching Show.
            if (IsVisible)
            {
                if (HoldingBrakeViewModel != null)
                {
                    HoldingBrakeViewModel.Hide();
                }
            }
            return base.Hide();
        }
        #endregion Methods
    }
}
