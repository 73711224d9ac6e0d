/*
 * Wraps a sensor-selection parameter so that its raw enum entries are shown as connector
 * functionality texts and written back as raw entries. InitConversion fills a forward map from the
 * source parameter's enum range, looking up each parsed connector id through the connectors proxy,
 * and then builds the reverse map from it. The range, source-value and target-value conversions
 * read only these two maps. A Changed event on the sensors-configuration entry rebuilds both maps
 * and then raises this model's own Changed event.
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
    public class AuxiliarySensorModel : ParameterModelConverter
    {
        /// <summary>
        /// When null, InitSourceConversionMap adds nothing, so both maps stay empty, "None"
        /// included.
        /// </summary>
        private readonly ConnectorsProxy _connectorsProxy;

        /// <summary>
        /// Maps a raw enum entry to the text shown to the user. Only InitSourceConversionMap fills
        /// it.
        /// </summary>
        private readonly Dictionary<String, String> _sourceConversionMap = new Dictionary<String, String>();
        /// <summary>
        /// Inverse of the forward map, rebuilt from it after every refill, so the forward map has
        /// to be filled first.
        /// </summary>
        private readonly Dictionary<String, String> _targetConversionMap = new Dictionary<String, String>();
        
        /// <summary>
        /// Creates a new sensor model with specified connectors and sensor configuration.
        /// </summary>
        public AuxiliarySensorModel(ConnectorsProxy connectorsProxy, ParameterEntryProxy sensorConfiguration)
        {
            _connectorsProxy = connectorsProxy;

            // The maps stay empty until InitConversion runs; this subscription reruns it whenever
            // the sensors configuration changes.
            sensorConfiguration.Changed += OnSensorConfigurationChanged;
        }

        private void OnSensorConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            InitConversion();

            // Raised after the rebuild so that listeners reading the range or value see the new
            // maps.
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

            // SourceParameterModel is assigned by an object initializer after construction, so it
            // may still be null here; the map is then left empty.
            if (SourceParameterModel != null && _connectorsProxy != null)
            {
                List<String> sourceEnumRange = new List<String>();

                SourceParameterModel.GetEnumRange(ref sourceEnumRange);

                foreach (String value in sourceEnumRange)
                {
                    // "None" maps to itself, so the no-sensor choice survives conversion in both
                    // directions.
                    if (value == "None")
                    {
                        _sourceConversionMap[value] = value;
                    }
                    else
                    {
                        int connectorId;

                        // TrimStart strips every leading character that occurs in "Sensor ", so
                        // "Sensor 3" becomes "3" and parses to connector id 3. Entries that don't
                        // parse get no map entry and drop out of the converted range.
                        if (int.TryParse(value.TrimStart("Sensor ".ToCharArray()), out connectorId))
                        {
                            String sensorFunctionality = _connectorsProxy.GetSensorIdFunctionality(connectorId, true);

                            // An empty functionality text also leaves the entry out, so that
                            // sensor can be neither shown nor selected.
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

            // If two raw entries map to the same text, whichever is enumerated last ends up in the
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

            // The shown range is the list of mapped texts, "None" included, sorted with the
            // default string comparer. Raw entries without a map entry are absent.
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

            // An unmapped value is left as it is and false is returned; unit and format are not
            // touched.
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

            // Turns a shown text back into its raw entry, e.g. a functionality text back into
            // "Sensor 3". Unknown texts are left unchanged and false is returned.
            if (_targetConversionMap.ContainsKey(value))
            {
                value = _targetConversionMap[value];
                valueIsConverted = true;
            }

            return valueIsConverted;
        }
    }
}
