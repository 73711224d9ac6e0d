/*
 * Wraps an enumerated motor type parameter so that the user sees one generic EC motor choice in
 * place of every separate EC motor type. InitConversion first builds a source map from each raw
 * enum value to its display value, then derives a reverse target map from it. ConvertEnumRange
 * lists the target map's keys, and ConvertSourceValue and ConvertTargetValue translate values in
 * each direction through the two maps.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.Classes
{
    public class MotorTypeModel : ParameterModelConverter
    {
        #region Methods

        protected override void InitConversion()
        {
            InitSourceConversionMap();
            InitTargetConversionMap();
        }

        /// <summary>
        /// Maps each EC motor value to the common string from EcMotor.GetCommonEcMotorType and
        /// every other value to itself. For raw values A, EC1 and EC2 with common string G, the map
        /// is A→A, EC1→G and EC2→G. If there is no source model or no enum range, the map stays
        /// empty.
        /// </summary>
        private void InitSourceConversionMap()
        {
            if (SourceParameterModel != null)
            {
                var enumList = new List<string>();
                var allGenericEcMotorsStr = EcMotor.GetCommonEcMotorType(SourceParameterModel);

                if (SourceParameterModel.GetEnumRange<string>(ref enumList))
                {
                    foreach (var enumValue in enumList)
                    {
                        if (MotorTypeCheck.IsEcMotor(enumValue, SourceParameterModel))
                        {
                            _sourceConversionMap[enumValue] = allGenericEcMotorsStr;
                        }
                        else
                        {
                            _sourceConversionMap[enumValue] = enumValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the source map, collapsing every EC value onto one raw value. A
        /// block-commutated EC value always overwrites the generic mapping, while other EC values
        /// only fill it when it is absent. In the example, G→EC1 unless EC2 is block-commutated, in
        /// which case G→EC2.
        /// </summary>
        private void InitTargetConversionMap()
        {
            foreach (var sourceKeyValuePair in _sourceConversionMap)
            {
                if (MotorTypeCheck.IsEcMotor(sourceKeyValuePair.Key, SourceParameterModel))
                {
                    if(MotorTypeCheck.IsEcMotorBlockCommutated(sourceKeyValuePair.Key, SourceParameterModel))
                    {
                        _targetConversionMap[sourceKeyValuePair.Value] = sourceKeyValuePair.Key;
                    }
                    else if (!_targetConversionMap.ContainsKey(sourceKeyValuePair.Value))
                    {
                        // the generic EC motor will be defined but the first EC motor type will be used for parameters access.
                        _targetConversionMap[sourceKeyValuePair.Value] = sourceKeyValuePair.Key;
                    }
                }
                else
                {
                    _targetConversionMap[sourceKeyValuePair.Value] = sourceKeyValuePair.Key;
                }
            }
        }

        /// <summary>
        /// Replaces the caller's list with the target map's keys, so the example yields A and G. It
        /// returns true even when the map is empty.
        /// </summary>
        protected override bool ConvertEnumRange(ref List<string> enumRange)
        {
            enumRange.Clear();
            foreach (var typeValue in _targetConversionMap.Keys)
            {
                enumRange.Add(typeValue);
            }
            return true;
        }

        /// <summary>
        /// Returns false and leaves the value unchanged when the raw value has no mapping.
        /// </summary>
        protected override bool ConvertSourceValue(
            ref string value,
            ref string unit,
            ValueFormat format)
        {
            var replaced = false;
            if (_sourceConversionMap.ContainsKey(value))
            {
                value = _sourceConversionMap[value];
                replaced = true;
            }

            return replaced;
        }

        /// <summary>
        /// Turns a displayed value back into the raw value that is written. A value with no mapping
        /// is left unchanged, and false is returned.
        /// </summary>
        protected override bool ConvertTargetValue(ref string value)
        {
            var replaced = false;
            if (_targetConversionMap.ContainsKey(value))
            {
                value = _targetConversionMap[value];
                replaced = true;
            }

            return replaced;
        }

        #endregion Methods

        #region Fields

        private readonly Dictionary<string, string> _sourceConversionMap = new Dictionary<string, string>();

        private readonly Dictionary<string, string> _targetConversionMap = new Dictionary<string, string>();

        #endregion Fields
    }
}
