/*
 * Adapts a source parameter model so that, when the source reports its value without a unit,
 * values, ranges and input are shown in milliseconds with one decimal place, scaled by 0.1. The
 * mode is decided lazily: every override first calls UpdateConversionMode, which reads the source
 * value once. An empty unit selects milliseconds; a non-empty unit selects pass-through. Until a
 * read succeeds the mode stays Undefined and values pass through unchanged.
 */
using System;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos.Mapping
{
	public class InhibitTimeParameterModel : ParameterModelConverter
	{
        #region ...Enums...
        private enum ConversionMode
        {
            Undefined,
            None,
            Milliseconds
        }
        #endregion

        #region ...Constants...
        private const string MillisecondUnit = "ms";
        private const uint MillisecondDecimalPlaces = 1;
        private const double DeciFactor = 0.1;
        #endregion

        #region ...Properties...
        private ConversionMode Mode { get; set; }
        #endregion

        #region ...Methods...
        /// <summary>
        /// Runs only while the mode is Undefined and a source exists; once a mode is chosen it is
        /// never re-evaluated, and a failed GetValue leaves Undefined so the next call tries again.
        /// </summary>
        private void UpdateConversionMode()
        {
            if (this.Mode == ConversionMode.Undefined && SourceParameterModel != null)
            {
                double value1 = 0;
                string unit1 = string.Empty;
                if (SourceParameterModel.GetValue(ref value1, ref unit1))
                {
                    if (String.IsNullOrEmpty(unit1))
                        Mode = ConversionMode.Milliseconds;
                    else
                        Mode = ConversionMode.None;
                }
            }
        }
        #endregion

        #region ...Methods... (overrides)
        /// <summary>
        /// In millisecond mode the format becomes Float so the scaled fractions can be shown.
        /// </summary>
        protected override ValueFormat ConvertDefaultValueFormat(ValueFormat defaultValueFormat)
        {
            ValueFormat defaultValueFormat1 = defaultValueFormat;

            UpdateConversionMode();
            if (this.Mode == ConversionMode.Milliseconds)
                defaultValueFormat1 = ValueFormat.Float;

            return defaultValueFormat1;
        }

        protected override uint ConvertDecimalPlaces(uint decimalPlaces)
        {
            uint decimalPlaces1 = decimalPlaces;

            UpdateConversionMode();
            if (this.Mode == ConversionMode.Milliseconds)
                decimalPlaces1 = MillisecondDecimalPlaces;

            return decimalPlaces1;
        }

        /// <summary>
        /// Both bounds are scaled the same way, e.g. a range of 0..65535 becomes 0..6553.5; the
        /// method always reports success.
        /// </summary>
        protected override bool ConvertRange(ref double minValue, ref double maxValue)
        {
            UpdateConversionMode();
            if (this.Mode == ConversionMode.Milliseconds)
            {
                minValue = ConvertToMilliseconds(minValue);
                maxValue = ConvertToMilliseconds(maxValue);
            }

            return true;
        }

        /// <summary>
        /// In millisecond mode the bounds are scaled and both messages are emptied; otherwise all
        /// four values are left as they are.
        /// </summary>
        protected override bool ConvertRange(ref double minValue, ref double maxValue, ref string minMessage, ref string maxMessage)
        {
            UpdateConversionMode();
            if (this.Mode == ConversionMode.Milliseconds)
            {
                minValue = ConvertToMilliseconds(minValue);
                maxValue = ConvertToMilliseconds(maxValue);
                minMessage = String.Empty;
                maxMessage = String.Empty;
            }

            return true;
        }

        /// <summary>
        /// Source to display: a raw 25 becomes 2.5 with unit "ms".
        /// </summary>
        protected override bool ConvertSourceValue(ref double value, ref string unit)
        {
            UpdateConversionMode();
            if (this.Mode == ConversionMode.Milliseconds)
            {
                value = ConvertToMilliseconds(value);
                unit = MillisecondUnit;
            }

            return true;
        }

        /// <summary>
        /// Display to source, the inverse of ConvertSourceValue: 2.5 entered becomes 25.
        /// </summary>
        protected override bool ConvertTargetValue(ref double value)
        {
            UpdateConversionMode();
            if (this.Mode == ConversionMode.Milliseconds)
                value = ConvertFromMilliseconds(value);

            return true;
        }
        #endregion

        #region ...Methods... (privates)
        private double ConvertToMilliseconds(double value)
        {
            return value * DeciFactor;
        }

        private double ConvertFromMilliseconds(double value)
        {
            return value / DeciFactor;
        }
        #endregion
    }
}
