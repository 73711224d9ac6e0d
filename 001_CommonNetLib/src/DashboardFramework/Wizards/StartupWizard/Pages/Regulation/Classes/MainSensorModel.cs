/*
 * Presents the main-sensor parameter's raw enum entries as connector functionality texts and
 * converts selections back to raw entries. InitConversion builds a forward map from the source
 * parameter's enum range, resolving each parsed connector id through the connectors proxy, and
 * then inverts it into a reverse map. The range, source-value and target-value conversions use
 * only these maps. When the sensors-configuration entry changes, both maps are rebuilt before this
 * model raises its own Changed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Classes
{
    /// <summary>
    /// This class defines a parameter model with sensor converter for communication.
    /// </summary>
    public class MainSensorModel : ParameterModelConverter
    {

        /// <summary>
        /// If null, no entries are added and both maps stay empty, "None" included.
        /// </summary>
        private readonly ConnectorsProxy _connectorsProxy;

        /// <summary>
        /// Maps a raw enum entry to its shown text; filled only in InitSourceConversionMap.
        /// </summary>
        private readonly Dictionary<String, String> _sourceConversionMap = new Dictionary<String, String>();
        /// <summary>
        /// Reverse of the forward map; it is rebuilt from that map, so it must be built second.
        /// </summary>
        private readonly Dictionary<String, String> _targetConversionMap = new Dictionary<String, String>();
        
        /// <summary>
        /// Creates a new sensor model with specified connectors and sensor configuration.
        /// </summary>
        public MainSensorModel(ConnectorsProxy connectorsProxy, ParameterEntryProxy sensorConfiguration)
        {
            _connectorsProxy = connectorsProxy;

            // Until InitConversion runs, the maps are empty; this handler reruns it on every
            // sensors-configuration change.
            sensorConfiguration.Changed += OnSensorConfigurationChanged;
        }

        private void OnSensorConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            InitConversion();

            // Raised only after both maps are rebuilt, so listeners see the new range.
            OnRaiseChangedEvent();
        }

        /// <summary>
        /// Initializes the conversion.
        /// </summary>
        protected override void InitConversion()
        {
            InitSourceConversionMap();
            InitTargetConversionMap();
        }

        private void InitSourceConversionMap()
        {
            _sourceConversionMap.Clear();

            // SourceParameterModel is set after the constructor has run, so it can be null here,
            // and the map then stays empty.
            if (SourceParameterModel != null && _connectorsProxy != null)
            {
                List<String> sourceEnumRange = new List<String>();

                SourceParameterModel.GetEnumRange(ref sourceEnumRange);

                foreach (String value in sourceEnumRange)
                {
                    // "None" is kept as itself so that choosing no sensor converts cleanly both
                    // ways.
                    if (value == "None")
                    {
                        _sourceConversionMap[value] = value;
                    }
                    else
                    {
                        int connectorId;

                        // Leading characters from the set in "Sensor " are trimmed, e.g. "Sensor
                        // 5" becomes "5" and gives connector id 5. An entry that doesn't parse
                        // gets no mapping and vanishes from the shown range.
                        if (int.TryParse(value.TrimStart("Sensor ".ToCharArray()), out connectorId))
                        {
                            String sensorFunctionality = _connectorsProxy.GetSensorIdFunctionality(connectorId, true);

                            // A sensor whose functionality text is empty is also skipped and
                            // cannot be shown or chosen.
                            if (sensorFunctionality != String.Empty)
                            {
                                _sourceConversionMap[value] = sensorFunctionality;
                            }
                        }
                    }
                }

            }
        }

        private void InitTargetConversionMap()
        {
            _targetConversionMap.Clear();

            // If two raw entries share a text, the later one in enumeration order wins in the
            // reverse map.
            foreach (KeyValuePair<String, String> pair in _sourceConversionMap)
            {
                _targetConversionMap[pair.Value] = pair.Key;
            }
        }

        /// <summary>
        /// Converts the enum range.
        /// </summary>
        protected override bool ConvertEnumRange(ref List<String> enumRange)
        {
            enumRange.Clear();

            // The shown range holds the mapped texts, "None" included, sorted by the default
            // comparer; unmapped raw entries are missing.
            List<String> targetEnumRange = _sourceConversionMap.Values.ToList();

            targetEnumRange.Sort();

            foreach (String value in targetEnumRange)
            {
                enumRange.Add(value);
            }

            return true;
        }

        /// <summary>
        /// Converts the source value.
        /// </summary>
        protected override bool ConvertSourceValue(ref String value, ref String unit, ValueFormat format)
        {
            bool valueIsConverted = false;

            // An unmapped value stays unchanged and false is returned; unit and format are
            // ignored.
            if (_sourceConversionMap.ContainsKey(value))
            {
                value = _sourceConversionMap[value];
                valueIsConverted = true;
            }

            return valueIsConverted;
        }

        /// <summary>
        /// Converts the target value.
        /// </summary>
        protected override bool ConvertTargetValue(ref String value)
        {
            bool valueIsConverted = false;

            // Converts a shown text back into its raw entry; unknown texts are left as they are
            // and false is returned.
            if (_targetConversionMap.ContainsKey(value))
            {
                value = _targetConversionMap[value];
                valueIsConverted = true;
            }

            return valueIsConverted;
        }
    }
}
