/*
 * Wraps one functionality state of an analog output. SelectionValue is read through a callback
 * installed by InitCallbackInterface, and StateParameter resolves to the struct variable or the
 * entry set by InitState. AnalogOutputProxy collects these objects through AddFunctionalityState.
 */
using System.Linq;

using System.Windows.Threading;
using System.Windows;

using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace  CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs
{
 
    /// <summary>
    /// AnalogOutputFunctionalityStateProxy create from IAnalogOutputFunctionalityStateProxyCallback interface
    /// </summary> 
    public class AnalogOutputFunctionalityStateProxy : IInteropCallbackInit

    {

        #region "Fields"
        /// <summary>
        /// Null until InitCallbackInterface succeeds and again after ResetCallbackInterface;
        /// SelectionValue reads through it on each access.
        /// </summary>
        IAnalogOutputFunctionalityStateProxyCallback _proxyCallback = null;
        ParameterEntryProxy _stateParameterProxy = null;
        ParameterStructVariableProxy _stateStructVariableProxy = null;

        #endregion

        #region "Properties"
        /// <summary>
        /// Returns 0 when no callback is set, and callers cannot tell that apart from a real
        /// selection value of 0.
        /// </summary>
        public int SelectionValue
        {
            get
            {
                int Data = 0;
                if (_proxyCallback != null)
                    Data = _proxyCallback.GetSelectionValue();
                return Data;
            }
        }
        /// <summary>
        /// State parameter
        /// </summary>
        public IParameterModel StateParameter
        {
            get
            {
                // Struct variable first, then the entry; null only if InitState has never
                // succeeded.
                IParameterModel stateName;
                if (_stateStructVariableProxy != null)
                {
                    stateName = _stateStructVariableProxy;
                }
                else
                {
                    stateName = _stateParameterProxy;
                }

                return stateName;
            }
        }




        #endregion
        /// <summary>
        /// Init callback interface function for communication to native DLL library
        /// </summary>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool isResult = false;
            // Rejects callbacks that do not implement
            // IAnalogOutputFunctionalityStateProxyCallback, returning false and keeping the
            // current one.
            IAnalogOutputFunctionalityStateProxyCallback item = callback as IAnalogOutputFunctionalityStateProxyCallback;
            if (item != null)
            {
                _proxyCallback = item;
                isResult = true;
            }
            return isResult;
        }
        /// <summary>
        /// Reset callback interface 
        /// </summary>
        public void ResetCallbackInterface()
        {
            // SelectionValue falls back to 0 afterwards, while the state pair is kept.
            _proxyCallback = null;           
        }
        /// <summary>
        /// Return internal data proxy callback interface of IInteropCallbackInit
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }


        /// <summary>
        /// Init variables state
        /// </summary>
        public bool InitState(ParameterEntryProxy state, string variableUniqueId)
        {
            bool isResult = false;
            // A null entry returns false with both fields unchanged. Otherwise the pair is
            // replaced, and the struct variable is whatever the entry yields for variableUniqueId.
            // A null lookup result makes StateParameter return the entry.
            if (state != null)
            {
                _stateParameterProxy = state;
                _stateStructVariableProxy = state.GetStructVariable(variableUniqueId);
                isResult = true;
            }
            return isResult;
        }


    }
}
