namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs
{
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy for digital outputs.
    /// </summary>
    public class DigitalOutputProxy : IInteropCallbackInit
    {
        #region Fields

        /// <summary>
        /// The proxy callback.
        /// </summary>
        private IDigitalOutputProxyCallback _proxyCallback;

        /// <summary>
        /// The function selection parameter proxy.
        /// </summary>
        private ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy _funcSelectionParameterProxy;

        /// <summary>
        /// The function selection struct variable proxy.
        /// </summary>
        private ParameterStructVariableProxy _funcSelectionStructVariableProxy;

        /// <summary>
        /// The function state parameter proxy.
        /// </summary>
        private ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy _funcStateParameterProxy;

        /// <summary>
        /// The function state struct variable proxy.
        /// </summary>
        private ParameterStructVariableProxy _funcStateStructVariableProxy;

        /// <summary>
        /// The polarity parameter proxy.
        /// </summary>
        private ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy _polarityParameterProxy;

        /// <summary>
        /// The polarity struct variable proxy.
        /// </summary>
        private ParameterStructVariableProxy _polarityStructVariableProxy;

        /// <summary>
        /// The state parameter proxy.
        /// </summary>
        private ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy _stateParameterProxy;

        /// <summary>
        /// The state struct variable proxy.
        /// </summary>
        private ParameterStructVariableProxy _stateStructVariableProxy;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique id of this group.
        /// </summary>
        public string UniqueId
        {
            // When no callback is attached the getter returns an empty string instead of calling
            // into the native side.
            get
            {
                string uniqueId = string.Empty;

                if (_proxyCallback != null)
                {
                    uniqueId = _proxyCallback.GetUniqueId();
                }

                return uniqueId;
            }
        }

        /// <summary>
        /// Gets the id of this group.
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
        /// Gets the label of this group.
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
        /// Gets the functionality selection parameter.
        /// </summary>
        public IParameterModel FunctionalitySelectionParameter
        {
            get
            {
                // When a struct variable was resolved for this output it is preferred over the
                // whole parameter entry, so that reads and writes reach only this output's field.
                IParameterModel parameter;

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

        /// <summary>
        /// Gets the functionality state parameter.
        /// </summary>
        public IParameterModel FunctionalityStateParameter
        {
            get
            {
                IParameterModel parameter;

                if (_funcStateStructVariableProxy != null)
                {
                    parameter = _funcStateStructVariableProxy;
                }
                else
                {
                    parameter = _funcStateParameterProxy;
                }

                return parameter;
            }
        }

        /// <summary>
        /// Gets the polarity parameter.
        /// </summary>
        public IParameterModel PolarityParameter
        {
            get
            {
                IParameterModel parameter;

                if (_polarityStructVariableProxy != null)
                {
                    parameter = _polarityStructVariableProxy;
                }
                else
                {
                    parameter = _polarityParameterProxy;
                }

                return parameter;
            }
        }

        /// <summary>
        /// Gets the state parameter.
        /// </summary>
        public IParameterModel StateParameter
        {
            get
            {
                IParameterModel parameter;

                if (_stateStructVariableProxy != null)
                {
                    parameter = _stateStructVariableProxy;
                }
                else
                {
                    parameter = _stateParameterProxy;
                }

                return parameter;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the functionality is set to 'none'.
        /// </summary>
        public bool IsFunctionalityNone
        {
            get
            {
                // The nullable value stays null when there is no parameter or the read fails, and
                // then ends as false. Only a value that reads back as exactly 255 reports true.
                bool? funcNone = null;
                if (FunctionalitySelectionParameter != null)
                {
                    long funcValue = 0;
                    string unit = string.Empty;
                    if (FunctionalitySelectionParameter.GetValue<long>(
                        ref funcValue,
                        ref unit))
                    {
                        // The check compares against the raw numeric value, not the display text,
                        // so it does not depend on how the enum is labelled.
                        funcNone = funcValue == 255;
                    }
                }

                return funcNone ?? false;
            }
        }

        /// <summary>
        /// Gets or sets the functionality.
        /// </summary>
        public string Functionality
        {
            get
            {
                string functionality = string.Empty;

                string value = string.Empty;
                string valueUnit = string.Empty;

                // The struct variable is read in Default format while the whole parameter entry is
                // read in Enum format. A failed read leaves the result empty.
                if (_funcSelectionStructVariableProxy != null)
                {
                    if (_funcSelectionStructVariableProxy.GetValue(
                        ref value,
                        ref valueUnit,
                        ValueFormat.Default))
                    {
                        functionality = value;
                    }
                }
                else if (_funcSelectionParameterProxy != null)
                {
                    if (_funcSelectionParameterProxy.GetValue(
                        ref value,
                         ref valueUnit,
                         ValueFormat.Enum))
                    {
                        functionality = value;
                    }
                }

                return functionality;
            }

            set
            {
                // Writes go to the same target the getter reads from, with the struct variable
                // taking priority. When neither proxy is set the assignment is silently dropped.
                string functionality = value;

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
                // This relies on Id and Functionality returning empty strings rather than null
                // when unconnected. When unconnected the result is " - ".
                return Id + " - " + Functionality;
            }
        }

        /// <summary>
        /// Gets the functionalities list.
        /// </summary>
        public List<string> Functionalities
        {
            get
            {
                // Callers must handle null: it is returned when no selection parameter exists or
                // the enum range cannot be read. An empty list means the read succeeded with no
                // entries.
                List<string> funcList = null;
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
        /// Gets or sets the polarity.
        /// </summary>
        public string Polarity
        {
            get
            {
                string polarity = string.Empty;

                string value = string.Empty;
                string valueUnit = string.Empty;

                // The same priority and format rules apply as for Functionality: Default format
                // for the struct variable and Enum format for the parameter entry.
                if (_polarityStructVariableProxy != null)
                {
                    if (_polarityStructVariableProxy.GetValue(
                        ref value,
                        ref valueUnit,
                        ValueFormat.Default))
                    {
                        polarity = value;
                    }
                }
                else if (_polarityParameterProxy != null)
                {
                    if (_polarityParameterProxy.GetValue(
                        ref value,
                        ref valueUnit,
                        ValueFormat.Enum))
                    {
                        polarity = value;
                    }
                }

                return polarity;
            }

            set
            {
                string polarity = value;

                if (_polarityStructVariableProxy != null)
                {
                    _polarityStructVariableProxy.SetValue(polarity);
                }
                else if (_polarityParameterProxy != null)
                {
                    _polarityParameterProxy.SetValue(polarity);
                }
            }
        }

        /// <summary>
        /// Gets the polarities list.
        /// </summary>
        public List<string> Polarities
        {
            get
            {
                List<string> polList = null;
                if (PolarityParameter != null)
                {
                    List<string> parameterList = new List<string>();
                    if (PolarityParameter.GetEnumRange(
                        ref parameterList))
                    {
                        polList = parameterList;
                    }
                }

                return polList;
            }
        }

        #endregion

        #region Methods

        #region IInteropCallbackInit Members

        /// <summary>
        /// Init the <see cref="IDigitalOutputProxyCallback"/> interface.
        /// </summary>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True if successful, false if failed.</returns>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            IDigitalOutputProxyCallback proxyCallback =
                callback as IDigitalOutputProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Resets the <see cref="IDigitalOutputProxyCallback"/> interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns the <see cref="IDigitalOutputProxyCallback"/> interface.
        /// </summary>
        /// <returns>The <see cref="IDigitalOutputProxyCallback"/> interface.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        /// <summary>
        /// Inits the function selection.
        /// </summary>
        /// <param name="funcSelection">The functionality selection parameter.</param>
        /// <param name="variableUniqueId">The struct variable unique id.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool InitFuncSelection(
            ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy funcSelection,
            string variableUniqueId)
        {
            // The parameter entry is always stored. The struct variable may come back null, and
            // then the property getters fall back to the whole entry.
            bool success = false;

            if (funcSelection != null)
            {
                _funcSelectionParameterProxy = funcSelection;
                _funcSelectionStructVariableProxy = funcSelection.GetStructVariable(variableUniqueId);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Inits the function state.
        /// </summary>
        /// <param name="funcState">The functionality state parameter.</param>
        /// <param name="variableUniqueId">The struct variable unique id.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool InitFuncState(CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy funcState, string variableUniqueId)
        {
            bool success = false;

            if (funcState != null)
            {
                _funcStateParameterProxy = funcState;
                _funcStateStructVariableProxy = funcState.GetStructVariable(variableUniqueId);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Inits the polarity.
        /// </summary>
        /// <param name="polarity">The polarity parameter.</param>
        /// <param name="variableUniqueId">The struct variable unique id.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool InitPolarity(
            ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy polarity,
            string variableUniqueId)
        {
            bool success = false;

            if (polarity != null)
            {
                _polarityParameterProxy = polarity;
                _polarityStructVariableProxy = polarity.GetStructVariable(variableUniqueId);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Inits the state.
        /// </summary>
        /// <param name="state">The state parameter.</param>
        /// <param name="variableUniqueId">The struct variable unique id.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool InitState(
            ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy state,
            string variableUniqueId)
        {
            bool success = false;

            if (state != null)
            {
                _stateParameterProxy = state;
                _stateStructVariableProxy = state.GetStructVariable(variableUniqueId);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Gets the corresponding variable unique id of the given functionality value.
        /// </summary>
        /// <param name="variableUniqueId">The unique id of the variable corresponding to the functionality's value.</param>
        /// <param name="functionality">The functionality to get its corresponding variable unique id.</param>
        /// <returns>True if corresponding to a variable unique id, false if no variable corresponding to functionality.</returns>
        public bool GetFunctionalityValueVariableId(
            ref string variableUniqueId,
            long functionality)
        {
            bool success = false;

            // The struct variable whose bit offset equals the functionality value is matched. For
            // example, functionality 3 selects the variable at OffsetInBits 3. The first match
            // wins.
            if (_funcStateParameterProxy != null)
            {
                var structVariables =
                    _funcStateParameterProxy.GetStructVariables();

                if (structVariables != null)
                {
                    foreach (ParameterStructVariableProxy structVariable in structVariables)
                    {
                        // The cast to ulong turns a negative functionality into a very large
                        // value, which will not match an ordinary offset.
                        if (structVariable.OffsetInBits == (ulong)functionality)
                        {
                            variableUniqueId = structVariable.UniqueId;
                            success = true;
                            break;
                        }
                    }
                }
            }

            return success;
        }

        #endregion
    }
}
