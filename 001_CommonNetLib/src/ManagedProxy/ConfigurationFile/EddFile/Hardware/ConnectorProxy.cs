/*
 * Exposes a hardware connector through two separate sources: a callback attached by
 * InitCallbackInterface supplies its unique id, id, type, index and label, while a functionality
 * selection parameter attached by InitFuncSelection is read and written for its functionality
 * text, numeric value and choices. Until the callback is attached, the identity properties return
 * empty strings, ConnectorType.Unknown or 0. Until InitFuncSelection succeeds, the functionality
 * getters return empty, 0 or null and the setters do nothing. The two sources are independent, so
 * either can be attached first, and resetting the callback leaves the functionality selection in
 * place. IdLabel and IdFunctionality prefix the id, except for the connector whose id equals the
 * "Virtual" constant.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware
{
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware.Definitions;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy for hardware connector.
    /// </summary>
    public class ConnectorProxy : IInteropCallbackInit
    {
        #region Fields

        /// <summary>
        /// Virtual connector label.
        /// </summary>
        private const string VirtualConnector = "Virtual";

        /// <summary>
        /// Null until InitCallbackInterface receives an IConnectorProxyCallback, and again after
        /// ResetCallbackInterface; each identity getter checks it before calling through.
        /// </summary>
        private IConnectorProxyCallback _proxyCallback;

        /// <summary>
        /// Set together only by InitFuncSelection; when a struct variable was resolved it takes
        /// priority in every functionality member, otherwise the whole entry is used.
        /// </summary>
        private ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy _funcSelectionParameterProxy;
        private ConfigurationFile.EddFile.ParameterDictionary.ParameterStructVariableProxy _funcSelectionStructVariableProxy;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique id of this connector.
        /// </summary>
        public string UniqueId
        {
            get
            {
                // Stays empty when no callback is attached, so callers cannot tell a missing
                // callback from an empty id.
                string uniqueId = string.Empty;

                if (_proxyCallback != null)
                {
                    uniqueId = _proxyCallback.GetUniqueId();
                }

                return uniqueId;
            }
        }

        /// <summary>
        /// Gets the id of this connector.
        /// </summary>
        public string Id
        {
            get
            {
                string id = string.Empty;

                if (_proxyCallback != null)
                {
                    id = _proxyCallback.GetId();
                }

                return id;
            }
        }

        /// <summary>
        /// Gets the type of this conector.
        /// </summary>
        public ConnectorType Type
        {
            get
            {
                // Unknown is what callers see while no callback is attached.
                ConnectorType type = ConnectorType.Unknown;

                if (_proxyCallback != null)
                {
                    type = _proxyCallback.GetType();
                }

                return type;
            }
        }

        /// <summary>
        /// Gets the index of this connector.
        /// </summary>
        public int Index
        {
            get
            {
                // 0 doubles as the value when no callback is attached, so it cannot be told apart
                // from a real index of 0.
                int index = 0;

                if (_proxyCallback != null)
                {
                    index = _proxyCallback.GetIndex();
                }

                return index;
            }
        }

        /// <summary>
        /// Gets the label of this connector.
        /// </summary>
        public string Label
        {
            get
            {
                string label = string.Empty;

                if (_proxyCallback != null)
                {
                    label = _proxyCallback.GetLabel();
                }

                return label;
            }
        }

        /// <summary>
        /// Gets the IdLabel string.
        /// </summary>
        public string IdLabel
        {
            get
            {
                // Id calls the callback on each access, so this getter queries it twice. Example:
                // Id "X2" with Label "Encoder" gives "X2 - Encoder", while Id "Virtual" gives just
                // "Encoder". With no callback, Id is empty, which is not "Virtual", so the result
                // is " - " followed by the empty label.
                if (Id != VirtualConnector)
                {
                    return Id + " - " + Label;
                }
                else
                {
                    return Label;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Functionality.
        /// </summary>
        public string Functionality
        {
            get
            {
                string functionality = string.Empty;

                string value = string.Empty;
                string valueUnit = string.Empty;

                // The struct variable is checked first; both branches read the value as text in
                // ValueFormat.Default.
                if (_funcSelectionStructVariableProxy != null)
                {
                    if (_funcSelectionStructVariableProxy.GetValue(
                        ref value,
                        ref valueUnit,
                        ValueFormat.Default))
                    {
                        // Only a successful read replaces the empty default, so a failed GetValue
                        // yields an empty string rather than an error.
                        functionality = value;
                    }
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    if (_funcSelectionParameterProxy.GetValue(
                        ref value,
                        ref valueUnit,
                        ValueFormat.Default))
                    {
                        functionality = value;
                    }
                }


                return functionality;
            }

            set
            {
                string functionality = value;

                // The result of SetValue is discarded, and with neither proxy initialised the
                // assignment is silently ignored.
                if (_funcSelectionStructVariableProxy != null)
                {
                    _funcSelectionStructVariableProxy.SetValue(functionality);
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    _funcSelectionParameterProxy.SetValue(functionality);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Functionality Value.
        /// </summary>
        public long FunctionalityValue
        {
            get
            {
                long functionality = 0;

                long funcValue = 0;
                string unit = string.Empty;

                // Same priority as Functionality but read as a long; a failed read or no selection
                // gives 0.
                if (_funcSelectionStructVariableProxy != null)
                {
                    if (_funcSelectionStructVariableProxy.GetValue(
                        ref funcValue,
                        ref unit))
                    {
                        functionality = funcValue;
                    }
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    if (_funcSelectionParameterProxy.GetValue(
                        ref funcValue,
                        ref unit))
                    {
                        functionality = funcValue;
                    }
                }


                return functionality;
            }

            set
            {
                long functionality = value;

                // As with the string setter, the outcome of SetValue is not reported and nothing
                // happens before InitFuncSelection.
                if (_funcSelectionStructVariableProxy != null)
                {
                    _funcSelectionStructVariableProxy.SetValue(functionality);
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    _funcSelectionParameterProxy.SetValue(functionality);
                }
            }
        }

        /// <summary>
        /// Gets the IdFunctionality string.
        /// </summary>
        public string IdFunctionality
        {
            get
            {
                // Follows the same "Virtual" rule as IdLabel, e.g. "X2 - " plus the current
                // functionality text.
                if (Id != VirtualConnector)
                {
                    return Id + " - " + Functionality;
                }
                else
                {
                    return Functionality;
                }
            }
        }

        /// <summary>
        /// Gets the functionalities list.
        /// </summary>
        public List<string> Functionalities
        {
            get
            {
                List<string> funcList = null;
                // Returns null, not an empty list, when no selection parameter is set or
                // GetEnumRange fails, so callers must check for null.
                if (FunctionalitySelectionParameter != null)
                {
                    List<string> parameterList = new List<string>();
                    if (FunctionalitySelectionParameter.GetEnumRange(ref parameterList))
                    {
                        funcList = parameterList;
                    }
                }

                return funcList;
            }
        }

        /// <summary>
        /// Gets the functionality selection parameter.
        /// </summary>
        public IParameterModel FunctionalitySelectionParameter
        {
            get
            {
                IParameterModel parameter;

                // Both proxy types are used through IParameterModel; the result is null before
                // InitFuncSelection has succeeded.
                if (_funcSelectionStructVariableProxy != null)
                {
                    parameter = _funcSelectionStructVariableProxy;
                }
                else
                {
                    parameter = _funcSelectionParameterProxy;
                }

                return parameter;
            }
        }

        #endregion

        #region Methods

        #region IInteropCallbackInit Members

        /// <summary>
        /// Init the <see cref="IConnectorProxyCallback"/> interface.
        /// </summary>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True if successful, false if failed.</returns>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            // A null callback or one of another type makes the cast yield null, so the method
            // returns false and keeps any callback already stored.
            IConnectorProxyCallback proxyCallback =
                callback as IConnectorProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Resets the <see cref="IConnectorProxyCallback"/> interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            // Only the callback is cleared; the functionality selection fields set by
            // InitFuncSelection remain and keep working.
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns the <see cref="IConnectorProxyCallback"/> interface.
        /// </summary>
        /// <returns>The <see cref="IConnectorProxyCallback"/> interface.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            // Null while no callback is attached.
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        /// <summary>
        /// Inits the function selection.
        /// </summary>
        /// <param name="funcSelection">The function selection parameter.</param>
        /// <param name="variableUniqueId">The function selection struct variable unique id.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool InitFuncSelection(
            ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy funcSelection,
            string variableUniqueId)
        {
            bool success = false;

            // A null entry returns false and leaves the previously stored selection untouched; a
            // non-null one replaces both fields.
            if (funcSelection != null)
            {
                _funcSelectionParameterProxy = funcSelection;
                // If no struct variable matches variableUniqueId this stores null, and the
                // functionality members then fall back to the whole parameter entry.
                _funcSelectionStructVariableProxy = funcSelection.GetStructVariable(variableUniqueId);
                success = true;
            }

            return success;
        }

        #endregion
    }
}
