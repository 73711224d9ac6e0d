using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Classes
{
    /// <summary>
    /// Finds the members of the drive's touch probe function parameter through the mapping
    /// definition and answers the questions the touch probe views ask about them.
    /// </summary>
    public class TouchProbeHandler
    {
        /// <summary>
        /// Source values of the touch probe function.
        /// </summary>
        private enum TouchProbeSourceValue
        {
            DigitalInput = 0,
            MainSensorIndex = 1,
            DefinedByParameter = 2
        }

        public const TouchProbeFunctionalityType TouchProbePositiveEdgeTrigger = TouchProbeFunctionalityType.PositiveEdge;
        public const TouchProbeFunctionalityType TouchProbeNegativeEdgeTrigger = TouchProbeFunctionalityType.NegativeEdge;

        private ParameterEntryProxy _touchProbeFunction;

        public MappingDefinition MappingDefinition { get; set; }

        public EnumerationDefinition TriggerEnumerationDefinition { get; set; }

        public ParameterStructVariableProxy TouchProbeState { get; private set; }

        public ParameterStructVariableProxy TouchProbeMode { get; private set; }

        public ParameterStructVariableProxy TouchProbeSource { get; private set; }

        /// <summary>
        /// Stays null when no trigger enumeration definition is given.
        /// </summary>
        public IParameterModel TouchProbeTrigger { get; private set; }

        /// <summary>
        /// The enumeration factory is called after state, mode and source are found; a null
        /// definition leaves the trigger out. Every member is looked up even if one is missing.
        /// </summary>
        public bool ConnectTouchProbeFunction(AxisProxy axis, ParameterDictionaryProxy parameterDictionary, Func<EnumerationDefinition> initTriggerEnumerationDefinition)
        {
            var touchProbeFunction = axis?.AxisInfo?.DcsCanOpenDrive.TouchProbeFunction;
            _touchProbeFunction = touchProbeFunction == null ? null : parameterDictionary?.SearchParameter(touchProbeFunction.Index, touchProbeFunction.SubIndex);
            if (_touchProbeFunction == null)
            {
                return false;
            }

            TouchProbeState = GetMember(TouchProbeFunctionalityType.State);
            TouchProbeMode = GetMember(TouchProbeFunctionalityType.Mode);
            TouchProbeSource = GetMember(TouchProbeFunctionalityType.Source);
            bool connected = TouchProbeState != null && TouchProbeMode != null && TouchProbeSource != null;

            EnumerationDefinition definition = initTriggerEnumerationDefinition?.Invoke();
            if (definition != null)
            {
                var edges = new Dictionary<int, IParameterModel>();
                foreach (ProxyDefinitionItem item in definition.ProxyDefinitionItems)
                {
                    IParameterModel edge = GetMember(item.Type);
                    connected &= edge != null;
                    if (edge != null)
                    {
                        edges[item.Position] = edge;
                    }
                }

                IParameterModel trigger = GetMember(TouchProbeFunctionalityType.Trigger);
                connected &= trigger != null;
                TouchProbeTrigger = new TouchProbeTriggerModel(trigger, definition, edges);
            }

            return connected;
        }

        /// <summary>
        /// Any non-zero state counts as switched on; an unread state as off.
        /// </summary>
        public bool IsStateSwitchedOn()
        {
            return ReadValue(TouchProbeState, out long state) && state != 0;
        }

        /// <summary>
        /// A source defined by parameter is taken as a digital input, as in the touch probe panel.
        /// </summary>
        public bool IsSourceConfiguredForDigitalInput()
        {
            return ReadValue(TouchProbeSource, out long source)
                   && (source == (long)TouchProbeSourceValue.DigitalInput || source == (long)TouchProbeSourceValue.DefinedByParameter);
        }

        private ParameterStructVariableProxy GetMember(TouchProbeFunctionalityType type)
        {
            return _touchProbeFunction?.GetStructVariable(MappingDefinition?.GetTypeUniqueId(type));
        }

        private static bool ReadValue(IParameterModel model, out long value)
        {
            value = 0;
            string errorMessage = string.Empty;
            return model != null && model.GetValue(ref value, ref errorMessage);
        }
    }
}
