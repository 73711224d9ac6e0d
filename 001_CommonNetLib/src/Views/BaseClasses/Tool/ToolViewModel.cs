using System;
using System.Linq;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.Views.BaseClasses.Tool.Interfaces;
using CommonNetLib.Views.Definitions;

namespace CommonNetLib.Views.BaseClasses.Tool
{
    /// <summary>
    /// Base of the tool views the host opens: it keeps the host's callback, controller, axis and
    /// terminology mode, and initializes, shows, hides and releases the tool.
    /// </summary>
    public class ToolViewModel : UiElementViewModel, IInteropCallbackInit
    {
        private IToolViewModelCallback _toolViewModelCallback;
        private ParameterDictionaryProxy _recorderParameterDictionary;

        public ToolViewModel()
            : base("ToolViewModel")
        {
        }

        #region Properties

        public AxisProxy Axis { get; private set; }

        public ControllerProxy Controller { get; private set; }

        public TerminologyMode TerminologyMode { get; set; }

        /// <summary>
        /// Id the host gives this tool; 0 without a callback.
        /// </summary>
        public int FunctionId
        {
            get
            {
                IToolViewModelCallback callback = GetCallbackInterface() as IToolViewModelCallback;
                return callback != null ? callback.GetFunctionId() : 0;
            }
        }

        #endregion

        #region Host initialization

        /// <summary>
        /// Keeps the controller and, unless an axis was given, its first axis.
        /// </summary>
        public bool InitController(ControllerProxy controllerProxy)
        {
            bool result = false;
            if (controllerProxy != null)
            {
                Controller = controllerProxy;
                if (Axis == null && Controller.Axes != null)
                {
                    Axis = Controller.Axes.FirstOrDefault();
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Keeps the axis and its controller.
        /// </summary>
        public bool InitAxis(AxisProxy axisProxy)
        {
            bool result = false;
            if (axisProxy != null)
            {
                Axis = axisProxy;
                Controller = axisProxy.Controller ?? Controller;
                result = true;
            }
            return result;
        }

        public bool InitTerminologyMode(Int32 mode)
        {
            TerminologyMode = (TerminologyMode)mode;
            return true;
        }

        /// <summary>
        /// Loads the controller's dictionary; tools that ask for it also get the axis's recorder
        /// manager joined to the axis's connection manager and to a dictionary of its own.
        /// </summary>
        public virtual bool LoadParameterDictionary()
        {
            bool result = Controller?.LoadParameterDictionary() ?? false;

            if (result && IsInitDataRecorderManagerProxy() && Axis?.DataRecorderManager != null)
            {
                ReleaseRecorderParameterDictionary();
                _recorderParameterDictionary = Axis.CreateParameterDictionary();
                result = Axis.DataRecorderManager.InitConnectionManager(Axis.ConnectionManager) &&
                         Axis.DataRecorderManager.InitParameterDictionary(_recorderParameterDictionary);
            }

            return result;
        }

        private void ReleaseRecorderParameterDictionary()
        {
            if (_recorderParameterDictionary != null && Axis.ReleaseParameterDictionary(_recorderParameterDictionary))
            {
                _recorderParameterDictionary = null;
            }
        }

        public virtual bool IsInitDataRecorderManagerProxy()
        {
            return false;
        }

        /// <summary>
        /// Initializes the tool's own minimized stage.
        /// </summary>
        public virtual bool Initialize()
        {
            return IsInitialized(UiElementInitializeMode.Minimized) || Initialize(this, UiElementInitializeMode.Minimized);
        }

        /// <summary>
        /// Releases the maximized stage if it is initialized, otherwise the minimized one.
        /// </summary>
        public virtual bool Release()
        {
            ReleaseRecorderParameterDictionary();

            bool result = false;
            if (IsInitialized(UiElementInitializeMode.Maximized))
            {
                result = Release(this, UiElementInitializeMode.Maximized);
            }
            else if (IsInitialized(UiElementInitializeMode.Minimized))
            {
                result = Release(this, UiElementInitializeMode.Minimized);
            }
            return result;
        }

        #endregion

        #region IInteropCallbackInit Members

        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;
            if (callback as IToolViewModelCallback != null)
            {
                _toolViewModelCallback = callback as IToolViewModelCallback;
                result = true;
            }
            return result;
        }

        public virtual void ResetCallbackInterface()
        {
            _toolViewModelCallback = null;
        }

        public virtual IInteropCallback GetCallbackInterface()
        {
            return _toolViewModelCallback as IInteropCallback;
        }

        #endregion
    }
}
