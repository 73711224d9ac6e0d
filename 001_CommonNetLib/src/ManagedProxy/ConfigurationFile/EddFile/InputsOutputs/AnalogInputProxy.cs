/*
 * Wraps one analog input channel for managed code. Identity text (unique id, id, label) is read
 * through a callback that InitCallbackInterface installs. Four parameters, functionality
 * selection, functionality state, polarity and state, each come from a parameter entry proxy plus
 * an optional struct variable looked up in that entry by unique id. The struct variable, when
 * present, is preferred for reads, writes and enum ranges. The matching Init method must succeed
 * before the related getters return anything but empty text, false or null. Functionality state
 * proxies are kept in an owned list that callers fill and clear.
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
using CommonNetLib;
namespace  CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs
{
 
    /// <summary>
    /// AnalogInputProxy create from IAnalogInputProxyCallback interface
    /// </summary> 
    public class AnalogInputProxy : IInteropCallbackInit

    {

        #region "Fields"
        /// <summary>
        /// Null until InitCallbackInterface succeeds and again after ResetCallbackInterface; the
        /// identity getters test it on every read and fall back to empty strings.
        /// </summary>
        IAnalogInputProxyCallback _proxyCallback = null;
        /// <summary>
        /// Each parameter is held as a pair: the entry proxy passed to its Init method and the
        /// struct variable that entry gave back for the requested unique id. When the struct
        /// variable is non-null it takes precedence in every getter and setter below.
        /// </summary>
        ParameterEntryProxy _funcSelectionParameterProxy = null;
        ParameterStructVariableProxy _funcSelectionStructVariableProxy = null;        
        ParameterEntryProxy _funcStateParameterProxy = null;
        ParameterStructVariableProxy _funcStateStructVariableProxy = null;
        ParameterEntryProxy _polarityParameterProxy = null;
        ParameterStructVariableProxy _polarityStructVariableProxy = null;
        ParameterEntryProxy _stateParameterProxy = null;
        ParameterStructVariableProxy _stateStructVariableProxy = null;
        /// <summary>
        /// Owned collection of functionality state proxies; readonly, so FuncStateItems always
        /// hands out this same instance.
        /// </summary>
        readonly List<AnalogInputFunctionalityStateProxy> _funcStateList = new List<AnalogInputFunctionalityStateProxy>();

        #endregion

        #region "Properties"
        /// <summary>
        /// Asks the callback on each read instead of caching, so the value follows the native side;
        /// empty when no callback is set.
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
        /// Returns the struct variable when the lookup found one, otherwise the entry itself; null
        /// only if InitFuncSelection has never succeeded, since no shown code clears the entry
        /// again.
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
        /// Same preference as FunctionalitySelectionParameter, applied to the pair set by
        /// InitFuncState.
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
        /// Struct variable first, then the entry from InitPolarity; Polarities takes its enum range
        /// from whatever this returns.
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
        /// Struct variable first, then the entry from InitState.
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
            // Reads the selection as a long and is true only when the read succeeds and the raw
            // value is exactly 255; a failed read, any other value or a missing parameter all give
            // false.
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
            // ValueFormat.Enum. Only the raw string is kept and the expanded text is dropped. The
            // result is empty when neither proxy is set or the read fails.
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
            // Writes to the same target the getter reads from. With neither proxy set the value is
            // silently dropped, and the setter reports nothing back.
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
            // Example: Id "AI1" and Functionality "X" give "AI1 - X"; with no callback and no
            // selection the result is just " - ".
            get { return Id + " - " + Functionality; }
        }
        /// <summary>
        /// Functionality range of the functionality selection parameter
        /// </summary>
        public List<string> Functionalities
        {
            // Builds a fresh list on each read. It returns null, not an empty list, when there is
            // no selection parameter or GetEnumRange reports failure, so callers must check for
            // null.
            get
            {
                List<string> functionalities = new List<string>();
                return (FunctionalitySelectionParameter != null ? FunctionalitySelectionParameter.GetEnumRange<string>(ref functionalities) : false) == true ? functionalities : null;
            }
        }

        /// <summary>
        /// Functionality states
        /// </summary>
        public IEnumerable<AnalogInputFunctionalityStateProxy> FuncStateItems
        {
            // Exposes the live internal list, so later adds or a clear show up through a reference
            // taken earlier. Changing the list while it is being enumerated makes List<T> throw.
            get { return _funcStateList; }
        }

        /// <summary>
        /// Polarity
        /// </summary>
        public string Polarity
        {
            // Same rules as Functionality: Default format for a struct variable, Enum format for a
            // bare entry, and an empty string when nothing is set or the read fails.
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
            // Uses the same target choice as the getter and does nothing when InitPolarity has not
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
            // Null when PolarityParameter is missing or its enum range cannot be read; otherwise a
            // new list on each call.
            get
            {
                List<string> polarities = new List<string>();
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
            // Only a callback implementing IAnalogInputProxyCallback is stored. Any other type, or
            // null, returns false and leaves the previously stored callback in place.
            IAnalogInputProxyCallback item = callback as IAnalogInputProxyCallback;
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
            // Afterwards the identity getters return empty strings and GetCallbackInterface
            // returns null. The parameter pairs and the state list are untouched.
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
            // A null entry returns false and keeps both selection fields as they were. Otherwise
            // both are replaced, and the struct variable becomes whatever GetStructVariable yields
            // for variableUniqueId. If that lookup yields null, every selection getter falls back
            // to the entry.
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
            // Same pattern for the functionality state pair, which is read only through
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
        /// Init variables polarity
        /// </summary>
        public bool InitPolarity(ParameterEntryProxy polarity, string variableUniqueId)
        {
            bool isResult = false;
            // Same pattern for the polarity pair used by Polarity, Polarities and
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
        /// Add functionality state proxy to collection
        /// </summary>
        public bool AddFunctionalityState(AnalogInputFunctionalityStateProxy connectorProxy)
        {
            bool isResult = false;
            // Appends the proxy as given, with no check for null or duplicates, so the same proxy
            // can be listed twice.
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
            // Empties the list in place, so references obtained from FuncStateItems see it empty
            // as well; the removed proxies are not reset.
            if (_funcStateList != null)
            {
                _funcStateList.Clear();
                isResult = true;
            }
            return isResult;
        }
    }
}
