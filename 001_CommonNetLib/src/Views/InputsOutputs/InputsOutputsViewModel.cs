/*
 * Wraps an inputs/outputs panel in a single-panel view model. The constructor builds the dashboard
 * container through InputsOutputsPanelViewModelBuilder. Each LoadParameterDictionary call creates
 * an InputsOutputsPanelViewModel from Axis and its connection and status managers, and assigns it
 * as the panel content. Only callbacks implementing IInputsOutputsViewModelCallback are accepted.
 */
using System.Windows;

using CommonNetLib.Views.InputsOutputs.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.InputsOutputs.Interfaces;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel;

namespace CommonNetLib.Views.InputsOutputs
{
    public class InputsOutputsViewModel : SinglePanelViewModel
    {
        /// <summary>
        /// Null until InitCallbackInterface accepts a matching callback; ResetCallbackInterface
        /// sets it back to null.
        /// </summary>
        private IInputsOutputsViewModelCallback _inputsOutputsViewModelCallback = null;

        public InputsOutputsViewModel()
            : base()
        {
            CreateSinglePanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // Any other callback type leads to false, and the previously stored callback is kept.
            if (callback as IInputsOutputsViewModelCallback != null)
            {
                _inputsOutputsViewModelCallback = callback as IInputsOutputsViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _inputsOutputsViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _inputsOutputsViewModelCallback as IInteropCallback;
        }

        #endregion

        protected void CreateSinglePanelViewModel()
        {
            InputsOutputsPanelViewModelBuilder builder = new InputsOutputsPanelViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        private InputsOutputsPanelViewModel CreateInputsOutputsPanelViewModel()
        {
            // Axis is dereferenced here, so it must be set before parameters are loaded.
            InputsOutputsPanelViewModel panelVM = new InputsOutputsPanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);

            return panelVM;
        }        

        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            // The panel is built after the base load even if that load failed, and each call
            // replaces the old panel content.
            this.PanelContentViewModel = CreateInputsOutputsPanelViewModel();

            return res;
        }
    }
}
