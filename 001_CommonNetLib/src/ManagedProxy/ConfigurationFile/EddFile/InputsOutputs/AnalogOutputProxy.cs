/*
 * Wraps one analog output channel. Identity text comes through a callback set by
 * InitCallbackInterface. Three parameters, functionality selection, functionality state and state,
 * each come from an entry proxy plus an optional struct variable picked out of it by unique id.
 * Reads and writes go to the struct variable when present, otherwise to the entry. Unlike the
 * analog input wrapper it has no polarity. AnalogOutputFunctionalityStateProxy objects are held in
 * an owned list that callers fill with AddFunctionalityState and empty with
 * RemoveAllFunctionalityStates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Threading;
using System.Windows;

using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

namespace  CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs
{
 
    /// <summary>
    /// AnalogOutputProxy create from IAnalogOutputProxyCallback interface
    /// </summary> 
    public class AnalogOutputProxy : IInteropCallbackInit

    {

        #region "Fields"
        /// <summary>
        /// Null until InitCallbackInterface succeeds and again after ResetCallbackInterface; the
        /// identity getters return empty strings while it is null.
        /// </summary>
        IAnalogOutputProxyCallback _proxyCallback = null;
        /// <summary>
        /// Each parameter is kept as an entry plus the struct variable found in it; a non-null
        /// struct variable takes precedence everywhere it is read or written.
        /// </summary>
        ParameterEntryProxy _funcSelectionParameterProxy = null;
        ParameterStructVariableProxy _funcSelectionStructVariableProxy = null;
        ParameterEntryProxy _funcStateParameterProxy = null;
        ParameterStructVariableProxy _funcStateStructVariableProxy = null;
        ParameterEntryProxy _stateParameterProxy = null;
        ParameterStructVariableProxy _stateStructVariableProxy = null;
        /// <summary>
        /// Owned list that FuncStateItems exposes directly; readonly, so the instance never
        /// changes.
        /// </summary>
        readonly List<AnalogOutputFunctionalityStateProxy> _funcStateList = new List<AnalogOutputFunctionalityStateProxy>();

        #endregion

        #region "Properties"
        /// <summary>
        /// Read through the callback on each access, with no caching; empty when no callback is
        /// set.
        /// </summary>
        public string UniqueId
        {
            get
                {
                    string Data = string.Empty;
                    if (_proxyCallback != null)
                        Data = _proxyCallback.GetUniqueId();
                    return Data;
                }
        }

        public string Id
        {
            get
            {
                string Data = string.Empty;
                if (_proxyCallback != null)
                    Data = _proxyCallback.GetId();
                return Data;
            }
        }

        public string Label
        {
            get
            {
                string Data = string.Empty;
                if (_proxyCallback != null)
                    Data = _proxyCallback.GetLabel();
                return Data;
            }
        }
        /// <summary>
        /// Struct variable when found, otherwise the entry; null only before InitFuncSelection has
        /// succeeded.
        /// </summary>
        public IParameterModel FunctionalitySelectionParameter
        {
            get
            {
                IParameterModel functionName;
                if (_funcSelectionStructVariableProxy != null)
                {
                    functionName = _funcSelectionStructVariableProxy;
                }
                else
                {
                    functionName = _funcSelectionParameterProxy;
                }
                
                return functionName;
            }
        }
        /// <summary>
        /// Same preference, applied to the pair set by InitFuncState.
        /// </summary>
        public IParameterModel FunctionalityStateParameter
        {
            get
            {
                IParameterModel functionName;
                if (_funcStateStructVariableProxy != null)
                {
                    functionName = _funcStateStructVariableProxy;
                }
                else
                {
                    functionName = _funcStateParameterProxy;
                }

                return functionName;
            }
        }
        /// <summary>
        /// Same preference, applied to the pair set by InitState.
        /// </summary>
        public IParameterModel StateParameter
        {
            get
            {
                IParameterModel stateName;
                if (_stateStructVariableProxy != null)
                {
                    stateName = _stateStructVariableProxy;
                }
                else
                {;
                    stateName = _stateParameterProxy;
                }

                return stateName;
            }
        }
        /// <summary>
        /// Is function none
        /// </summary>
        public bool IsFunctionalityNone
        {
            // True only when a long read of the selection succeeds and yields exactly 255; a
            // failed read, another value or no parameter gives false.
            get
            {
                bool Data = false;
                if (FunctionalitySelectionParameter != null)
                {
                    long valueRaw = 0;
                    string valueExpanded = string.Empty;
                    if (FunctionalitySelectionParameter.GetValue<long>(ref valueRaw, ref valueExpanded) == true)
                    {
                        Data = (valueRaw == 255L);
                    }
                }
                return Data;
            }
        }

        public string Functionality
        {
            // A struct variable is read with ValueFormat.Default and a bare entry with
            // ValueFormat.Enum, keeping only the raw string. It stays empty if neither is set or
            // the read fails.
            get
            {
                string Data = string.Empty;
                string valueRaw = string.Empty;
                string valueExpanded = string.Empty;

                if (_funcSelectionStructVariableProxy != null)
                {
                    if (_funcSelectionStructVariableProxy.GetValue(ref valueRaw, ref valueExpanded, ValueFormat.Default) == true)
                    {
                        Data = valueRaw;
                    }
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    if (_funcSelectionParameterProxy.GetValue(ref valueRaw, ref valueExpanded, ValueFormat.Enum) == true)
                    {
                        Data = valueRaw;
                    }                    
                }
                return Data;
            }
            // Targets the same proxy the getter reads from. The value is dropped silently when
            // neither proxy is set.
            set
            {
                string currentValue = value;

                if (_funcSelectionStructVariableProxy != null)
                {
                    _funcSelectionStructVariableProxy.SetValue(currentValue);
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    _funcSelectionParameterProxy.SetValue(currentValue);
                }
            }
        }
        /// <summary>
        /// Functionality and id combination
        /// </summary>
        public string IdFunctionality
        {
            // Example: Id "AO2" with Functionality "Y" gives "AO2 - Y"; both empty give " - ".
            get { return Id + " - " + Functionality; }
        }
        /// <summary>
        /// Functionality range of the functionality selection parameter
        /// </summary>
        public List<string> Functionalities
        {
            get
            {
                List<string> functionalities = new List<string>();
                // Returns null, not an empty list, when the selection parameter is missing or
                // GetEnumRange fails, so callers must handle null.
                return (FunctionalitySelectionParameter != null ? FunctionalitySelectionParameter.GetEnumRange<string>(ref functionalities) : false) == true ? functionalities : null;
            }
        }

        /// <summary>
        /// Functionality states
        /// </summary>
        public IEnumerable<AnalogOutputFunctionalityStateProxy> FuncStateItems
        {
            // Returns the live list, so later adds and clears are visible through it, and
            // modifying the list during enumeration throws.
            get { return _funcStateList; }
        }
        #endregion
        /// <summary>
        /// Init callback interface function for communication to native DLL library
        /// </summary>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool isResult = false;
            // Stores only a callback implementing IAnalogOutputProxyCallback. Anything else, or
            // null, returns false without replacing the current callback.
            IAnalogOutputProxyCallback item = callback as IAnalogOutputProxyCallback;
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
            // Identity getters return empty strings afterwards, and GetCallbackInterface returns
            // null; the parameter pairs and the state list stay as they are.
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
        /// Init function selection func and state
        /// </summary>
        public bool InitFuncSelection(ParameterEntryProxy funcSelection, string variableUniqueId)
        {
            bool isResult = false;    
            // A null entry returns false and leaves the pair unchanged. Otherwise both fields are
            // overwritten, and a null struct variable lookup makes the getters and setter fall
            // back to the entry.
            if (funcSelection != null)
            {
                _funcSelectionParameterProxy = funcSelection;
                _funcSelectionStructVariableProxy = funcSelection.GetStructVariable(variableUniqueId);
                isResult = true;
            }
            return isResult;
        }
        /// <summary>
        /// Init variables func and state
        /// </summary>
        public bool InitFuncState(ParameterEntryProxy funcState, string variableUniqueId)
        {
            bool isResult = false;
            // Same pattern for the functionality state pair, read only through
            // FunctionalityStateParameter.
            if (funcState != null)
            {
                _funcStateParameterProxy = funcState;
                _funcStateStructVariableProxy = funcState.GetStructVariable(variableUniqueId);
                isResult = true;
            }
            return isResult;
        }


        /// <summary>
        /// Init variables state
        /// </summary>
        public bool InitState(ParameterEntryProxy state, string variableUniqueId)
        {
            bool isResult = false;
            // Same pattern for the state pair, read only through StateParameter.
            if (state != null)
            {
                _stateParameterProxy = state;
                _stateStructVariableProxy = state.GetStructVariable(variableUniqueId);
                isResult = true;
            }
            return isResult;
        }
        /// <summary>
        /// Add functionality state proxy to collection
        /// </summary>
        public bool AddFunctionalityState(AnalogOutputFunctionalityStateProxy connectorProxy)
        {
            bool isResult = false;
            // Appends as given, so null or repeated proxies are accepted.
            if (_funcStateList != null)
            {
                _funcStateList.Add(connectorProxy);
                isResult = true;
            }
            return isResult;
        }

        public bool RemoveAllFunctionalityStates()
        {
            bool isResult = false;
            // Clears in place; references from FuncStateItems see the empty list, and the proxies
            // themselves are left untouched.
            if (_funcStateList != null)
            {
                _funcStateList.Clear();
                isResult = true;
            }
            return isResult;
        }

    }
}
