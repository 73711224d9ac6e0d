/*
 * Converts a motor type parameter into a list of commutation labels. Two dictionaries link motor
 * codes to display labels: one from code to label, one from label back to code. When the currently
 * selected motor is an EC motor, only EC motor codes get a label, made by stripping the common EC
 * motor prefix and capitalising the rest. Otherwise every code maps to the "none" label. The maps
 * are rebuilt on every change or range-change event before listeners are notified, so value and
 * range conversions always reflect the source's current selection.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.Themes;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Commutation.Classes
{
    public class CommutationTypeModel : ParameterModelConverter
    {
        /// <summary>
        /// Maps a motor code to its commutation label. Several codes can share one label, such as
        /// the "none" label.
        /// </summary>
        private readonly Dictionary<string, string> _sourceConversionMap = new Dictionary<string, string>();
        /// <summary>
        /// Reverse of the source map: maps a label to the first code that produced it.
        /// </summary>
        private readonly Dictionary<string, string> _targetConversionMap = new Dictionary<string, string>();

        /// <summary>
        /// The order matters, because the target map is built from the finished source map.
        /// </summary>
        protected override void InitConversion()
        {
            InitSourceConversionMap();
            InitTargetConversionMap();
        }
        
        /// <summary>
        /// Rebuilds the source map only when the source model exists and yields an enum range.
        /// Otherwise the entries from the previous build stay. With a non-EC motor selected, every
        /// code maps to GetLabelNone, so after inversion the range offers a single choice.
        /// </summary>
        private void InitSourceConversionMap()
        {
            if (SourceParameterModel != null)
            {
                var enumRange = new List<string>();
                string motorType = EcMotor.GetCommonEcMotorType(SourceParameterModel);
                if (SourceParameterModel.GetEnumRange(ref enumRange))
                {
                    bool isEcMotor = IsEcMotorActive();
                    _sourceConversionMap.Clear();
                    foreach (var motorCode in enumRange)
                    {
                        if (isEcMotor)
                        {
                            if (MotorTypeCheck.IsEcMotor(motorCode, SourceParameterModel))
                            {
                                _sourceConversionMap[motorCode] = GetCommutationLabel(motorCode, motorType);
                            }
                        }
                        else
                        {
                            _sourceConversionMap[motorCode] = GetLabelNone();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first code seen for a label wins, so for the shared "none" label ConvertTargetValue
        /// returns the earliest code in the source enum range.
        /// </summary>
        private void InitTargetConversionMap()
        {
            _targetConversionMap.Clear();
            foreach (var entry in _sourceConversionMap)
            {
                if (!_targetConversionMap.ContainsKey(entry.Value))
                {
                    _targetConversionMap[entry.Value] = entry.Key;
                }
            }
        }

        /// <summary>
        /// Replaces the range with the distinct labels, in the target map's enumeration order.
        /// Always succeeds, and yields an empty list when no labels were built.
        /// </summary>
        protected override bool ConvertEnumRange(ref List<string> enumRange)
        {
            enumRange.Clear();
            foreach (var label in _targetConversionMap.Keys)
            {
                enumRange.Add(label);
            }
            return true;
        }

        /// <summary>
        /// Turns a motor code into its label. Codes without a label, such as non-EC codes while an
        /// EC motor is active, return false and leave the value unchanged.
        /// </summary>
        protected override bool ConvertSourceValue(ref string value, ref string unit, ValueFormat format)
        {
            bool result = false;
            if (_sourceConversionMap.ContainsKey(value))
            {
                value = _sourceConversionMap[value];
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Turns a chosen label back into its motor code before it is written to the source.
        /// </summary>
        protected override bool ConvertTargetValue(ref string value)
        {
            bool result = false;
            if (_targetConversionMap.ContainsKey(value))
            {
                value = _targetConversionMap[value];
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Falls back to an empty string when the resource dictionary has no "none" label.
        /// </summary>
        private string GetLabelNone()
        {
            string label = string.Empty;
            if (ResourceDictionary.Contains(ResourceKeys.LabelNoneKey))
            {
                label = (string)ResourceDictionary[ResourceKeys.LabelNoneKey];
            }
            return label;
        }

        /// <summary>
        /// If the code starts with the common prefix, the prefix and the spaces after it are
        /// removed and the first letter is capitalised. For example, prefix "ABC" and code "ABC
        /// sinus" give "Sinus". Otherwise the code is returned unchanged.
        /// </summary>
        private string GetCommutationLabel(string motorType, string commonEcMotorType)
        {
            string commutationLabel = motorType;
            if (motorType.StartsWith(commonEcMotorType))
            {
                commutationLabel = motorType.Substring(commonEcMotorType.Length).TrimStart();
                commutationLabel = ToUpperCase(commutationLabel);
            }
            return commutationLabel;
        }

        /// <summary>
        /// Capitalises only the first character and leaves the rest as is. An empty string is
        /// returned unchanged.
        /// </summary>
        private string ToUpperCase(string text)
        {
            string commutationLabel = text;
            if (text.Length > 0)
            {
                commutationLabel = text.Substring(0, 1).ToUpper() + text.Substring(1);
            }
            return commutationLabel;
        }
        
        /// <summary>
        /// Reads the source's current value as an enum code and checks whether that code is an EC
        /// motor. Returns false if the source is missing or the read fails.
        /// </summary>
        private bool IsEcMotorActive()
        {
            bool result = false;
            if (SourceParameterModel != null)
            {
                string motorTypeCode = string.Empty;
                string unit = string.Empty;
                if (SourceParameterModel.GetValue(ref motorTypeCode, ref unit, ValueFormat.Enum))
                {
                    result = MotorTypeCheck.IsEcMotor(motorTypeCode, SourceParameterModel);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the label back to its code and checks that code. Labels not in the target map give
        /// false.
        /// </summary>
        public bool IsEcMotorSinusCommutated(string value)
        {
            bool result = false;
            if (_targetConversionMap.ContainsKey(value))
            {
                result = MotorTypeCheck.IsEcMotorSinusCommutated(_targetConversionMap[value], SourceParameterModel);
            }
            return result;
        }

        public bool IsEcMotorBlockCommutated(string value)
        {
            bool result = false;
            if (_targetConversionMap.ContainsKey(value))
            {
                result = MotorTypeCheck.IsEcMotorBlockCommutated(_targetConversionMap[value], SourceParameterModel);
            }
            return result;
        }

        /// <summary>
        /// The maps are rebuilt before the base raises the event, so handlers that read values or
        /// ranges see the new conversion.
        /// </summary>
        protected override void OnRaiseChangedEvent()
        {
            InitConversion();
            base.OnRaiseChangedEvent();
        }

        protected override void OnRaiseRangeChangedEvent()
        {
            InitConversion();
            base.OnRaiseRangeChangedEvent();
        }
    }
}
