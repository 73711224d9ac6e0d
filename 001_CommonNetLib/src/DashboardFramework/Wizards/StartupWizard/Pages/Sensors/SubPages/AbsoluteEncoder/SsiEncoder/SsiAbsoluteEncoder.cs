/*
 * Models an SSI absolute encoder for the startup wizard. On initialization it looks up the drive's
 * SSI data rate, data-bit counts, timeout and refresh-frequency parameters and subscribes to their
 * changes. CalculateRefreshFrequency reads those values and turns the transfer time plus the
 * timeout into a whole number of 40-unit current-controller ticks. It then maps that tick count to
 * a refresh frequency, using one formula below 10 ticks and another from 10 up. The three bit
 * counts are struct members of a single data-bits parameter, picked by IDs held in the mapping
 * definition.
 */
using System;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.BaseClasses;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    public class SsiAbsoluteEncoder : BaseClasses.AbsoluteEncoder
    {
        /// <summary>
        /// Length of one current-controller tick; the transfer time plus the timeout is divided by
        /// this and rounded up to get the tick count.
        /// </summary>
        private const double CurrentControllerPeriod = 40;
        /// <summary>
        /// The lower range multiplies this base frequency by 10 / padded ticks, and the higher
        /// range divides it by padded ticks / 10.
        /// </summary>
        private const double PositionControllerFrequency = 2.5;
        private const double PositionControllerPeriod = 400;
        private const double SpiClockUncertainty = 20;
        private const long KiloBitToBitMultiplier = 1000;

        /// <summary>
        /// Equals PositionControllerPeriod / CurrentControllerPeriod (400 / 40); tick counts below
        /// it take the lower-range formula, where it is also the numerator.
        /// </summary>
        private const uint FastToMediumCycleTimeRatio = 10;
        private const uint NumberOfWordsPerTransfer = 2;

        private ParameterEntryProxy _ssiDataRateParameter;

        private ParameterStructVariableProxy _multiTurnBitsParameterStruct;
        private ParameterStructVariableProxy _singleTurnBitsParameterStruct;
        private ParameterStructVariableProxy _specialBitsParameterStruct;

        private ParameterEntryProxy _ssiTimeoutTimeParameter;

        public SsiAbsoluteEncoder()
        {
            AbsoluteEncoderType = ESensor2Type.SsiEncoder;
        }

        public override bool Initialize(SensorSelectionItem sensorSelectionItem)
        {
            // Uses the non-short-circuiting & so every lookup runs and subscribes to its parameter
            // even after an earlier one fails; the result is true only if all succeed.
            return base.Initialize(sensorSelectionItem) &
                   InitSsiDataRateViewModel() &
                   InitSsiNumberOfDataBits() &
                   InitSsiTimeoutTimeViewModel() &
                   InitSsiRefreshFrequency();
        }

        /// <summary>
        /// Returns the lookup result, or false without a SensorSelectionItem; the subscription
        /// sends later data-rate changes through OnConfigurationParameterChanged.
        /// </summary>
        private bool InitSsiDataRateViewModel()
        {
            var result = false;
            if (SensorSelectionItem != null)
            {
                var dcsDeviceDrive = SensorSelectionItem.DcsDeviceDrive;
                result = SensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderDataRate.Index, dcsDeviceDrive.SsiEncoderDataRate.SubIndex, out _ssiDataRateParameter);
                if (_ssiDataRateParameter != null)
                {
                    _ssiDataRateParameter.Changed += OnConfigurationParameterChanged;
                }
            }

            return result;
        }

        protected override void InitMappingDefinition()
        {
            // Base items are added first; the three SSI bit-count items added here supply the IDs
            // that InitSsiNumberOfDataBits passes to GetStructVariable.
            base.InitMappingDefinition();

            MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSpecialBits, "SSsiNumberOfBitsType_NumberOfSingleturnBits"));
            MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfMultiturnBits, "SSsiNumberOfBitsType_NumberOfMultiturnBits"));
            MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSingleturnBits, "SSsiNumberOfBitsType_NumberOfSpecialBits"));
        }

        /// <summary>
        /// All three counts are members of one struct parameter, each picked by the unique ID the
        /// mapping definition gives its SsiNumberOfBitsType. The result reflects only the parameter
        /// lookup, so a missing member leaves its field null without failing initialization.
        /// </summary>
        private bool InitSsiNumberOfDataBits()
        {
            var result = false;
            if (SensorSelectionItem != null)
            {
                var dcsDeviceDrive = SensorSelectionItem.DcsDeviceDrive;
                result = SensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderNumberOfDataBits.Index, dcsDeviceDrive.SsiEncoderNumberOfDataBits.SubIndex, out var ssiNumberOfDataBitsParameter);
                if (ssiNumberOfDataBitsParameter != null)
                {
                    var uniqueId = MappingDefinition.GetTypeUniqueId(SsiNumberOfBitsType.NumberOfSingleturnBits);
                    _singleTurnBitsParameterStruct = ssiNumberOfDataBitsParameter.GetStructVariable(uniqueId);
                    if (_singleTurnBitsParameterStruct != null)
                    {
                        _singleTurnBitsParameterStruct.Changed += OnConfigurationParameterChanged;
                    }

                    uniqueId = MappingDefinition.GetTypeUniqueId(SsiNumberOfBitsType.NumberOfMultiturnBits);
                    _multiTurnBitsParameterStruct = ssiNumberOfDataBitsParameter.GetStructVariable(uniqueId);
                    if (_multiTurnBitsParameterStruct != null)
                    {
                        _multiTurnBitsParameterStruct.Changed += OnConfigurationParameterChanged;
                    }

                    uniqueId = MappingDefinition.GetTypeUniqueId(SsiNumberOfBitsType.NumberOfSpecialBits);
                    _specialBitsParameterStruct = ssiNumberOfDataBitsParameter.GetStructVariable(uniqueId);
                    if (_specialBitsParameterStruct != null)
                    {
                        _specialBitsParameterStruct.Changed += OnConfigurationParameterChanged;
                    }
                }
            }

            return result;
        }

        private bool InitSsiTimeoutTimeViewModel()
        {
            var result = false;
            if (SensorSelectionItem != null)
            {
                var dcsDeviceDrive = SensorSelectionItem.DcsDeviceDrive;
                result = SensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderTimeoutTime.Index, dcsDeviceDrive.SsiEncoderTimeoutTime.SubIndex, out _ssiTimeoutTimeParameter);
                if (_ssiTimeoutTimeParameter != null)
                {
                    _ssiTimeoutTimeParameter.Changed += OnConfigurationParameterChanged;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other lookups, the parameter is stored in the inherited
        /// RefreshFrequencyParameter and routed to OnRefreshFrequencyChanged. The result is forced
        /// to true whenever a parameter comes back, whatever SearchParameter returned.
        /// </summary>
        private bool InitSsiRefreshFrequency()
        {
            var result = false;
            if (SensorSelectionItem != null)
            {
                var dcsDeviceDrive = SensorSelectionItem.DcsDeviceDrive;
                result = SensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderRefreshFrequency.Index, dcsDeviceDrive.SsiEncoderRefreshFrequency.SubIndex, out var refreshFrequencyParameter);
                if (refreshFrequencyParameter != null)
                {
                    RefreshFrequencyParameter = refreshFrequencyParameter;
                    RefreshFrequencyParameter.Changed += OnRefreshFrequencyChanged;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false and leaves refreshFrequency untouched when the tick count cannot be
        /// computed. Example: 2 ticks take the lower range and give 12.5; 30 ticks take the higher
        /// range and give 0.5.
        /// </summary>
        public override bool CalculateRefreshFrequency(ref double refreshFrequency)
        {
            var result = false;
            var ceiledTotalTime = default(uint);
            if (CalculateCeiledTotalTime(ref ceiledTotalTime))
            {
                if (ceiledTotalTime < FastToMediumCycleTimeRatio)
                {
                    CalculateRefreshFrequencyLowerRange(out refreshFrequency, ceiledTotalTime);
                }
                else
                {
                    CalculateRefreshFrequencyHigherRange(out refreshFrequency, ceiledTotalTime);
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reads the values in order and stops at the first failed read. result starts false, so a
        /// null single-turn member fails the whole calculation, while a null later parameter is
        /// skipped and leaves its value at zero.
        /// </summary>
        private bool CalculateCeiledTotalTime(ref uint ceiledTotalTime)
        {
            var result = false;

            var numberOfSingleturnBits = default(long);
            var numberOfMultiturnBits = default(long);
            var numberOfSpecialBits = default(long);
            var dataRate = default(long);
            double timeoutTime = 0;
            var error = string.Empty;

            if (_singleTurnBitsParameterStruct != null)
            {
                result = _singleTurnBitsParameterStruct.GetValue(ref numberOfSingleturnBits, ref error);
            }

            if (result && _multiTurnBitsParameterStruct != null)
            {
                result = _multiTurnBitsParameterStruct.GetValue(ref numberOfMultiturnBits, ref error);
            }

            if (result && _specialBitsParameterStruct != null)
            {
                result = _specialBitsParameterStruct.GetValue(ref numberOfSpecialBits, ref error);
            }

            if (result && _ssiDataRateParameter != null)
            {
                result = _ssiDataRateParameter.GetValue(ref dataRate, ref error);
            }

            if (result && _ssiTimeoutTimeParameter != null)
            {
                result = _ssiTimeoutTimeParameter.GetValue(ref timeoutTime, ref error);
            }

            if (result)
            {
                // Dividing by NumberOfWordsPerTransfer here and multiplying by it on the next line
                // cancel, so the clocked bit count is the data-bit sum plus 2. For example, 13 +
                // 12 + 0 gives 13.5 here and 27 after the multiply.
                var numberOfBits = (numberOfSingleturnBits + numberOfMultiturnBits + numberOfSpecialBits + (double)NumberOfWordsPerTransfer) / NumberOfWordsPerTransfer;
                var totalTime = KiloBitToBitMultiplier * numberOfBits * NumberOfWordsPerTransfer / dataRate + SpiClockUncertainty;
                // Example: 27 bits at a data rate of 1000 give 1000 * 27 / 1000 + 20 = 47; with a
                // timeout of 20, (47 + 20) / 40 = 1.675, which rounds up to 2 ticks.
                ceiledTotalTime = (uint)Math.Ceiling((totalTime + timeoutTime) / CurrentControllerPeriod);
            }

            return result;
        }

        /// <summary>
        /// Pads tick counts 3–4 up to 5 and 6–9 up to 10, and keeps 1, 2 and 5, so the padded count
        /// divides 10 exactly and the uint division loses nothing. The frequency is 2.5 times 10 /
        /// padded ticks: 1 gives 25, 2 gives 12.5, 3 or 5 give 5, and 7 gives 2.5.
        /// </summary>
        private static void CalculateRefreshFrequencyLowerRange(out double refreshFrequency, uint ceiledTotalTime)
        {
            uint tickToFillPositionController;
            if (2 < ceiledTotalTime && ceiledTotalTime < 5)
            {
                tickToFillPositionController = 5 - ceiledTotalTime;
            }
            else if (5 < ceiledTotalTime && ceiledTotalTime < FastToMediumCycleTimeRatio)
            {
                tickToFillPositionController = FastToMediumCycleTimeRatio - ceiledTotalTime;
            }
            else
            {
                tickToFillPositionController = 0;
            }

            var dividend = ceiledTotalTime + tickToFillPositionController;
            var divisor = FastToMediumCycleTimeRatio / dividend;
            refreshFrequency = PositionControllerFrequency * divisor;
        }

        /// <summary>
        /// Pads tick counts 21–49 up to 50 and 51–99 up to 100, and uses 10–20, 50 and 100 or more
        /// unchanged. The frequency is 2.5 divided by padded ticks / 10 in floating point: 10 gives
        /// 2.5, 15 about 1.67, 30 gives 0.5 and 60 gives 0.25.
        /// </summary>
        private static void CalculateRefreshFrequencyHigherRange(out double refreshFrequency, uint ceiledTotalTime)
        {
            uint tickToFillPositionController;
            if (20 < ceiledTotalTime && ceiledTotalTime < 50)
            {
                tickToFillPositionController = 50 - ceiledTotalTime;
            }
            else if (50 < ceiledTotalTime && ceiledTotalTime < 100)
            {
                tickToFillPositionController = 100 - ceiledTotalTime;
            }
            else
            {
                tickToFillPositionController = 0;
            }

            var dividend = ceiledTotalTime + tickToFillPositionController;
            var divisor = (double)dividend / 10;
            refreshFrequency = PositionControllerFrequency / divisor;
        }
    }
}
