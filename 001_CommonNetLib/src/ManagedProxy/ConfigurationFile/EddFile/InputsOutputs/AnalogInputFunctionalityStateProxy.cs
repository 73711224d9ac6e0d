using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs
{
    /// <summary>
    /// This class defines a proxy for <see cref="AnalogInputFunctionalityState"/>
    /// </summary>
    public class AnalogInputFunctionalityStateProxy : IInteropCallbackInit
    {
        #region Fields

        /// <summary>
        /// Implements <see cref="IAnalogInputFunctionalityStateProxyCallback"/> as COM interface.
        /// </summary>
        private IAnalogInputFunctionalityStateProxyCallback _proxyCallback;

        /// <summary>
        /// The State parameter as ParameterProxy
        /// </summary>
        private ParameterEntryProxy _stateParameterProxy;

        /// <summary>
        /// The State parameter as StructVariableProxy
        /// </summary>
        private ParameterStructVariableProxy _stateStructVariableProxy;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the selection value.
        /// </summary>
        public int SelectionValue
        {
            get
            {
                int value = 0;
                if (null != _proxyCallback)
                {
                    // Zero when no callback is set, which callers cannot tell apart from a real
                    // selection value of zero.
                    value = _proxyCallback.GetSelectionValue();
                }
                return value;
            }
        }

        /// <summary>
        /// Gets the state parameter.
        /// </summary>
        public IParameterModel StateParameter
        {
            get
            {
                IParameterModel result;
                // The struct variable is preferred when the state lives inside a structured
                // parameter; otherwise the whole parameter stands for the state.
                if (null != _stateStructVariableProxy)
                {
                    result = _stateStructVariableProxy;
                }
                else
                {
                    // Null until InitState has succeeded.
                    result = _stateParameterProxy;
                }
                return result;
            }
        }

        #endregion Properties

        #region IInteropCallbackInit

        /// <summary>
        /// Inits callback interface.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns></returns>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            var proxyCallback = callback as IAnalogInputFunctionalityStateProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Resets the callback interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Gets the callback interface.
        /// </summary>
        /// <returns></returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion IInteropCallbackInit

        #region Initialization

        /// <summary>
        /// Initializes the state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="variableUniqueId">The variable unique identifier.</param>
        /// <returns>True, when successful.</returns>
        public bool InitState(ParameterEntryProxy state, string variableUniqueId)
        {
            bool result = false;

            if (null != state)
            {
                _stateParameterProxy = state;
                // May return null when the id names no struct variable, and then StateParameter
                // falls back to the whole parameter.
                _stateStructVariableProxy = state.GetStructVariable(variableUniqueId);
                result = true;
            }

            return result;
        }
        #endregion Initialization
    }
}
