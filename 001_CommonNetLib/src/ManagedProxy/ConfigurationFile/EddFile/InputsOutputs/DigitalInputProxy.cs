/*
 * Wraps one digital input channel with the same layout as the analog input wrapper. Identity text
 * comes from a callback. Functionality selection, functionality state, polarity and state
 * parameters each resolve to a struct variable when one was found, otherwise to its entry. It
 * keeps no list of functionality state proxies. Instead, GetFunctionalityValueVariableId searches
 * the functionality state entry's struct variables for the one whose bit offset equals a given
 * functionality value and hands back its unique id. The matching Init method must succeed before
 * the parameter getters return anything but empty text, false or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Threading;
using System.Windows;

using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib;
namespace  CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs
{
 
    /// <summary>
    /// DigitalInputProxy create from IDigitalInputProxyCallback interface
    /// </summary> 
    public class DigitalInputProxy : IInteropCallbackInit

    {

        #region "Fields"
        /// <summary>
        /// Null until InitCallbackInterface succeeds and again after ResetCallbackInterface;
        /// UniqueId, Id and Label test it on every read.
        /// </summary>
        IDigitalInputProxyCallback _proxyCallback = null;
        /// <summary>
        /// Each of the four parameters is stored as the entry given to its Init method plus the
        /// struct variable that entry yielded for the requested unique id; the struct variable wins
        /// whenever it is non-null.
        /// </summary>
        ParameterEntryProxy _funcSelectionParameterProxy = null;
        ParameterStructVariableProxy _funcSelectionStructVariableProxy = null;        
        /// <summary>
        /// The entry half of this pair is also what GetFunctionalityValueVariableId searches,
        /// independently of the struct variable picked by InitFuncState.
        /// </summary>
        ParameterEntryProxy _funcStateParameterProxy = null;
        ParameterStructVariableProxy _funcStateStructVariableProxy = null;
        ParameterEntryProxy _polarityParameterProxy = null;
        ParameterStructVariableProxy _polarityStructVariableProxy = null;
        ParameterEntryProxy _stateParameterProxy = null;
        ParameterStructVariableProxy _stateStructVariableProxy = null;
        #endregion

        #region "Properties"
        /// <summary>
        /// Queried through the callback on each read; empty when no callback is set.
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
        /// Same preference for the pair set by InitFuncState.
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
        /// Same preference for the pair set by InitPolarity; Polarities reads its enum range from
        /// the result.
        /// </summary>
        public IParameterModel PolarityParameter
        {
            get
            {
                IParameterModel polarityName;
                if (_polarityStructVariableProxy != null)
                {
                    polarityName = _polarityStructVariableProxy;
                }
                else
                {
                    polarityName = _polarityParameterProxy;
                }

                return polarityName;
            }
        }
        /// <summary>
        /// Same preference for the pair set by InitState.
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
            // True only when a long read of the selection succeeds and the raw value equals 255;
            // any failure or other value gives false.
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
        /// <summary>
        /// Functionality
        /// </summary>
        public string Functionality
        {
            // A struct variable is read with ValueFormat.Default and a bare entry with
            // ValueFormat.Enum. Only the raw string is returned, or empty when nothing is set or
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
            // Writes to the same target the getter uses. It does nothing, without any signal, when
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
            // Example: Id "DI3" and Functionality "Z" give "DI3 - Z"; with nothing set the result
            // is " - ".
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
                // Null rather than an empty list when the selection parameter is missing or its
                // enum range cannot be read.
                return (FunctionalitySelectionParameter != null ? FunctionalitySelectionParameter.GetEnumRange<string>(ref functionalities) : false) == true ? functionalities : null;
            }
        }
       
        /// <summary>
        /// Polarity
        /// </summary>
        public string Polarity
        {
            // Same rules as Functionality, applied to the polarity pair: Default format for a
            // struct variable, Enum format for a bare entry, otherwise empty.
            get
            {
                string Data = string.Empty;
                string valueRaw = string.Empty;
                string valueExpanded = string.Empty;

                if (_polarityStructVariableProxy != null)
                {
                    if (_polarityStructVariableProxy.GetValue(ref valueRaw, ref valueExpanded, ValueFormat.Default) == true)
                    {
                        Data = valueRaw;
                    }
                }
                else if (_polarityParameterProxy != null)
                {
                    if (_polarityParameterProxy.GetValue(ref valueRaw, ref valueExpanded, ValueFormat.Enum) == true)
                    {
                        Data = valueRaw;
                    }
                }
                return Data;
            }
            // Mirrors the getter's target choice; it is dropped when InitPolarity has not
            // succeeded.
            set
            {
                string currentValue = value;

                if (_polarityStructVariableProxy != null)
                {
                    _polarityStructVariableProxy.SetValue(currentValue);
                }
                else if (_polarityParameterProxy != null)
                {
                    _polarityParameterProxy.SetValue(currentValue);
                }
            }
        }

        /// <summary>
        /// Polarity at selected polarity parameter
        /// </summary>
        public List<string> Polarities
        {
            get
            {
                List<string> polarities = new List<string>();
                // Null when PolarityParameter is missing or GetEnumRange fails; otherwise a fresh
                // list per call.
                return (PolarityParameter != null ? PolarityParameter.GetEnumRange<string>(ref polarities) : false) == true ? polarities : null;
            }
        }
        #endregion
        /// <summary>
        /// Init callback interface function for communication to native DLL library
        /// </summary>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool isResult = false;
            // Only an IDigitalInputProxyCallback is stored. Any other callback, or null, returns
            // false and keeps the previous one.
            IDigitalInputProxyCallback item = callback as IDigitalInputProxyCallback;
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
            // After this the identity getters return empty strings; the parameter pairs are not
            // touched.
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
            // A null entry returns false and leaves both fields unchanged. Otherwise both are
            // replaced, and if the struct variable lookup yields null the selection getters fall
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
            // Same pattern for the functionality state pair. The entry stored here is also the one
            // searched by GetFunctionalityValueVariableId.
            if (funcState != null)
            {
                _funcStateParameterProxy = funcState;
                _funcStateStructVariableProxy = funcState.GetStructVariable(variableUniqueId);
                isResult = true;
            }
            return isResult;
        }
        /// <summary>
        /// Init variables polarity
        /// </summary>
        public bool InitPolarity(ParameterEntryProxy polarity, string variableUniqueId)
        {
            bool isResult = false;
            // Same pattern for the polarity pair behind Polarity, Polarities and
            // PolarityParameter.
            if (polarity != null)
            {
                _polarityParameterProxy = polarity;
                _polarityStructVariableProxy = polarity.GetStructVariable(variableUniqueId);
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
        /// Scans the struct variables of the functionality state entry in the order
        /// GetStructVariables returns them and stops at the first match. variableUniqueId is
        /// written only on a match, so on false it keeps whatever the caller passed in. It returns
        /// false when InitFuncState has not succeeded or the entry yields no struct variables.
        /// </summary>
        public bool GetFunctionalityValueVariableId(ref string variableUniqueId, long functionality)
        {
            bool isResult = false;
            if (_funcStateParameterProxy != null)
            {
                IEnumerable<ParameterStructVariableProxy> structVariableProxies = _funcStateParameterProxy.GetStructVariables();
                if (structVariableProxies != null)
                {
                    foreach (ParameterStructVariableProxy structVariable in structVariableProxies)
                    {
                        // A struct variable matches when its OffsetInBits, converted to long,
                        // equals functionality. Example: functionality 3 selects the variable
                        // whose OffsetInBits is 3, and its UniqueId is returned.
                        if ((long)((ulong)structVariable.OffsetInBits) == functionality)
                        {
                            variableUniqueId = structVariable.UniqueId;
                            isResult = true;
                            break;
                        }
                    }
                }
            }
            return isResult;
        }
    }
}
