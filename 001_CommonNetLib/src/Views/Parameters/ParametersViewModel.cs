/*
 * Presents parameters in a multi-panel view model. The constructor creates the dashboard container
 * through ParameterViewModelBuilder. Each LoadParameterDictionary call detaches any existing
 * multi-panel container and builds a new ParameterPanelContainerViewModel for FunctionId and Axis.
 * It sets that container to open maximized with minimizing disallowed, then runs the base load.
 * Callbacks are accepted only if they implement IParametersViewModelCallback.
 */
using System.Windows;

using CommonNetLib.Views.Parameters.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.Parameters.Interfaces;
using CommonNetLib.Views.BaseClasses.MultiPanel;
using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer;     
using CommonNetLib.DashboardFramework.PanelContainers.ParameterPanelContainer;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.Views.Parameters
{
    public class ParametersViewModel : MultiPanelViewModel
    {
        /// <summary>
        /// Null until InitCallbackInterface accepts a callback; ResetCallbackInterface clears it.
        /// </summary>
        private IParametersViewModelCallback _parametersViewModelCallback = null;
        
        public ParametersViewModel()
            : base()
        {
            this.DashboardContainerViewModel = CreateMultiPanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // Any other callback returns false without touching the stored one.
            if (callback as IParametersViewModelCallback != null)
            {
                _parametersViewModelCallback = callback as IParametersViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _parametersViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _parametersViewModelCallback as IInteropCallback;
        }

        #endregion

        public override bool LoadParameterDictionary()
        {
            // The old container's parent link is cleared before the replacement is assigned, so
            // the discarded container no longer refers to this view model.
            ResetMultiPanelContainerViewModel();
            this.MultiPanelContainerViewModel = LoadMultiPanelContainerViewModel();

            // Unlike the single-panel views, the container is replaced first and the base load
            // runs only afterwards; the base result is returned.
            return base.LoadParameterDictionary();
        }

        private MultiPanelContainerViewModel LoadMultiPanelContainerViewModel()
        {
            MultiPanelContainerViewModel multiPanelContainerVM = null;
            ParameterPanelContainerViewModel parameterPanelContainerVM = CreateParameterPanelContainerViewModel();

            if (parameterPanelContainerVM != null)
            {
                // Display settings are applied before InitParent links the container to this view
                // model.
                parameterPanelContainerVM.InitializeMode = UiElementInitializeMode.Maximized;
                parameterPanelContainerVM.IsMinimizeAllowed = false;
                parameterPanelContainerVM.IsMaximizeAllowed = true;
                parameterPanelContainerVM.InitParent(this);

                multiPanelContainerVM = parameterPanelContainerVM;
            }

            return multiPanelContainerVM;
        }

        private void ResetMultiPanelContainerViewModel()
        {
            if (MultiPanelContainerViewModel != null)
            {
                // ResetParent undoes the InitParent call made when this container was loaded.
                MultiPanelContainerViewModel.ResetParent();
                this.MultiPanelContainerViewModel = null;
            }
        }

        /// <summary>
        /// Despite its name, returns the single dashboard container from ParameterViewModelBuilder,
        /// which the constructor assigns to DashboardContainerViewModel.
        /// </summary>
        protected SingleDashboardContainerViewModel CreateMultiPanelViewModel()
        {
            ParameterViewModelBuilder builder = new ParameterViewModelBuilder();
            return builder.CreateSingleDashBoardContainerViewModel();
        }

        private ParameterPanelContainerViewModel CreateParameterPanelContainerViewModel()
        {
            // FunctionId and Axis are read at each load, so every new container uses their current
            // values.
            ParameterPanelContainerViewModel parameterPanelContainerVM = new ParameterPanelContainerViewModel(FunctionId, Axis);
            return parameterPanelContainerVM;
        }
    }
}
