/*
 * Tracks the drive parameters that decide whether an absolute encoder is the selected second
 * sensor and whether it serves as main sensor or commutation sensor. Initialize stores the sensor
 * selection item and builds the mapping from logical bits to struct-variable unique IDs. It then
 * looks up each drive parameter and its struct members. Changes to several of them are re-raised
 * as this class's Changed event. Protected setters let a derived class supply AbsoluteEncoderType
 * and RefreshFrequencyParameter and override CalculateRefreshFrequency(ref double). The public
 * queries then read live parameter values and compare the refresh frequency with minimum values.
 */
using System;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.BaseClasses
{
    public class AbsoluteEncoder
    {
        /// <summary>
        /// The values are the raw Sensor2Type codes compared in IsConfigured, so they are not
        /// contiguous.
        /// </summary>
        public enum ESensor2Type
        {
            SsiEncoder = 3,
            BissEncoder = 5,
            EnDatEncoder = 6
        }

        /// <summary>
        /// A fixed lower bound used by IsRefreshFrequencyTooLowForMainSensor. It applies regardless
        /// of motor speed or pole pairs.
        /// </summary>
        private const double MinRefreshFrequencyForMainSensor = 2.5; // in kHz
        /// <summary>
        /// The code that the main-sensor member and the commutation members must hold for this
        /// encoder to count as selected there. The same code serves both checks.
        /// </summary>
        private const long MainSensor2Type = 2;

        private ParameterEntryProxy _refreshFrequencyParameter;
        private ParameterEntryProxy _sensorConfiguration;
        private ParameterStructVariableProxy _sensor2Type;
        private ParameterEntryProxy _controlStructure;
        private ParameterStructVariableProxy _mainSensor;
        private ParameterEntryProxy _commutationSensors;
        private ParameterStructVariableProxy _commutationSensorRelative;
        private ParameterStructVariableProxy _commutationSensorAbsolute;
        private ParameterEntryProxy _polePairNumber;
        private ParameterEntryProxy _maxMotorSpeed;

        /// <summary>
        /// Compared with the Sensor2Type parameter in IsConfigured. Its default is 0, which no
        /// named member uses.
        /// </summary>
        private ESensor2Type _absoluteEncoderType;
        private SensorSelectionItem _sensorSelectionItem;
        private MappingDefinition _mappingDefinition;

        protected ESensor2Type AbsoluteEncoderType
        {
            get { return _absoluteEncoderType; }
            set { _absoluteEncoderType = value; }
        }

        /// <summary>
        /// Null unless set by a derived class. While it is null, CalculateRefreshFrequency() and
        /// both too-low checks return false.
        /// </summary>
        protected ParameterEntryProxy RefreshFrequencyParameter
        {
            get { return _refreshFrequencyParameter; }
            set { _refreshFrequencyParameter = value; }
        }

        protected SensorSelectionItem SensorSelectionItem
        {
            get { return _sensorSelectionItem; }
            set { _sensorSelectionItem = value; }
        }

        /// <summary>
        /// True only when the Sensor2Type member was found, its read succeeds and the value equals
        /// the numeric code of AbsoluteEncoderType, for example 3 for SsiEncoder. A failed read or
        /// a missing member gives false.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                bool isConfigured = false;

                if (_sensor2Type != null)
                {
                    long parameterValue = 0;
                    string dummy = string.Empty;
                    // The second ref argument is required by GetValue and is ignored here.
                    if (_sensor2Type.GetValue(ref parameterValue, ref dummy))
                    {
                        isConfigured = (parameterValue == (int) _absoluteEncoderType);
                    }
                }

                return isConfigured;
            }
        }

        /// <summary>
        /// Created lazily on first access. Every access through this property therefore yields an
        /// instance, and the Init* methods can read unique IDs from it.
        /// </summary>
        protected MappingDefinition MappingDefinition => _mappingDefinition ?? (_mappingDefinition = new MappingDefinition());

        /// <summary>
        /// Checks IsConfigured first, then whether either commutation member (relative or absolute)
        /// holds MainSensor2Type.
        /// </summary>
        public bool IsConfiguredForCommutation
        {
            get
            {
                bool ret = false;
                if (IsConfigured)
                {
                    ret = IsCommutationConfiguredForSensor(MainSensor2Type);
                }
                return ret;
            }
        }
        /// <summary>
        /// Checks IsConfigured first, then whether the main-sensor member of the control structure
        /// holds MainSensor2Type.
        /// </summary>
        public bool IsConfiguredForMainSensor
        {
            get
            {
                bool ret = false;
                if (IsConfigured)
                {
                    ret = IsMainSensorConfiguredForSensor(MainSensor2Type);
                }
                return ret;
            }
        }

        /// <summary>
        /// Raised when the main-sensor member, either commutation member, the pole pair number or
        /// the max motor speed changes. It is also raised through the protected handlers available
        /// to derived classes.
        /// </summary>
        public event EventHandler Changed;

        public virtual bool Initialize(SensorSelectionItem sensorSelectionItem)
        {
            SensorSelectionItem = sensorSelectionItem;

            // The mapping must be filled before the Init* steps because each of them reads its
            // unique ID from it.
            InitMappingDefinition();

            // The non-short-circuiting & makes every lookup and event subscription run even after
            // one fails. The result is true only when all of them succeed.
            return InitSensorConfiguration() & InitControlStructure() & InitCommutationSensors() & InitPolePairNumber() & InitMaxMotorSpeed();
        }

        /// <summary>
        /// Clears first so that repeated calls do not accumulate items. It is virtual so a derived
        /// encoder can map other unique IDs.
        /// </summary>
        protected virtual void InitMappingDefinition()
        {
            MappingDefinition.Clear();
            MappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.Sensor2Type, "SSensorConfigBits_Sensor2Type"));
            MappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.MainSensor, "SControlStructureBits_MainSensor"));
            MappingDefinition.AddItem(new CommutationSensorMappingDefinitionItem(CommutationSensorType.SensorAbsolute, "SCommutationSensorsBits_SensorAbs"));
            MappingDefinition.AddItem(new CommutationSensorMappingDefinitionItem(CommutationSensorType.SensorRelative, "SCommutationSensorsBits_SensorRel"));
        }

        bool InitSensorConfiguration()
        {
            bool ret = false;

            if (SensorSelectionItem != null)
            {
                DcsDeviceDrive deviceDrive = SensorSelectionItem.DcsDeviceDrive;
                // The out parameter receives the sensor configuration entry. The Sensor2Type
                // lookup runs either way and guards against a null entry itself.
                ret = SensorSelectionItem.SearchParameter(deviceDrive.SensorsConfiguration.Index, deviceDrive.SensorsConfiguration.SubIndex, out _sensorConfiguration);

                ret &= InitSensorConfigurationSensor2Type();
            }

            return ret;
        }

        bool InitSensorConfigurationSensor2Type()
        {
            bool ret = false;

            string uniqueId = MappingDefinition?.GetTypeUniqueId(SensorMappingType.Sensor2Type);
            if (_sensorConfiguration != null && !string.IsNullOrEmpty(uniqueId))
            {
                // Sensor2Type is read on demand by IsConfigured; no Changed handler is attached to
                // it.
                _sensor2Type = _sensorConfiguration.GetStructVariable(uniqueId);
                if (_sensor2Type != null)
                {
                    ret = true;
                }
            }

            return ret;
        }

        bool InitControlStructure()
        {
            bool ret = false;

            if (SensorSelectionItem != null)
            {
                DcsDeviceDrive deviceDrive = SensorSelectionItem.DcsDeviceDrive;
                ret = SensorSelectionItem.SearchParameter(deviceDrive.ControlStructure.Index, deviceDrive.ControlStructure.SubIndex, out _controlStructure);

                ret &= InitControlStructureMainSensor();
            }

            return ret;
        }

        bool InitControlStructureMainSensor()
        {
            bool ret = false;

            string uniqueId = MappingDefinition?.GetTypeUniqueId(ControlStructureBits.MainSensor);
            if (_controlStructure != null && !string.IsNullOrEmpty(uniqueId))
            {
                _mainSensor = _controlStructure.GetStructVariable(uniqueId);
                if (_mainSensor != null)
                {
                    // A change of main-sensor selection re-raises Changed so listeners can
                    // re-evaluate IsConfiguredForMainSensor.
                    _mainSensor.Changed += OnSensorConfigurationChanged;

                    ret = true;
                }
            }

            return ret;
        }

        bool InitCommutationSensors()
        {
            bool ret = false;

            if (SensorSelectionItem != null)
            {
                DcsDeviceDrive deviceDrive = SensorSelectionItem.DcsDeviceDrive;
                ret = SensorSelectionItem.SearchParameter(deviceDrive.CommutationSensors.Index, deviceDrive.CommutationSensors.SubIndex, out _commutationSensors);

                // Unlike the lookups above, both member lookups are skipped when the entry was not
                // found. The result then stays at the search result.
                if (_commutationSensors != null)
                {
                    ret &= InitCommutationSensorRelative();
                    ret &= InitCommutationSensorAbsolute();
                }
            }

            return ret;
        }

        bool InitCommutationSensorAbsolute()
        {
            bool ret = false;

            string uniqueId = MappingDefinition?.GetTypeUniqueId(CommutationSensorType.SensorAbsolute);
            if (_commutationSensors != null && !string.IsNullOrEmpty(uniqueId))
            {
                _commutationSensorAbsolute = _commutationSensors.GetStructVariable(uniqueId);
                if (_commutationSensorAbsolute != null)
                {
                    // Subscribing to both commutation members means that switching either one
                    // raises Changed.
                    _commutationSensorAbsolute.Changed += OnSensorConfigurationChanged;

                    ret = true;
                }
            }

            return ret;

        }

        bool InitCommutationSensorRelative()
        {
            bool ret = false;

            string uniqueId = MappingDefinition?.GetTypeUniqueId(CommutationSensorType.SensorRelative);
            if (_commutationSensors != null && !string.IsNullOrEmpty(uniqueId))
            {
                _commutationSensorRelative = _commutationSensors.GetStructVariable(uniqueId);
                if (_commutationSensorRelative != null)
                {
                    _commutationSensorRelative.Changed += OnSensorConfigurationChanged;

                    ret = true;
                }
            }

            return ret;
        }

        bool InitPolePairNumber()
        {
            bool ret = false;
            
            if (SensorSelectionItem != null)
            {
                DcsDeviceDrive deviceDrive = SensorSelectionItem.DcsDeviceDrive;
                ret = SensorSelectionItem.SearchParameter(deviceDrive.PolePairNumber.Index, deviceDrive.PolePairNumber.SubIndex, out _polePairNumber);

                // Success here is decided by the out value being non-null, which overrides the
                // SearchParameter result.
                if (_polePairNumber != null)
                {
                    _polePairNumber.Changed += OnSensorConfigurationChanged;

                    ret = true;
                }
            }

            return ret;
        }

        bool InitMaxMotorSpeed()
        {
            bool ret = false;

            if (SensorSelectionItem != null)
            {
                // Max motor speed is located through the CANopen drive definition, while the other
                // parameters use DcsDeviceDrive.
                DcsCanOpenDrive deviceDrive = SensorSelectionItem.DcsCanOpenDrive;
                ret = SensorSelectionItem.SearchParameter(deviceDrive.MaxMotorSpeed.Index, deviceDrive.MaxMotorSpeed.SubIndex, out _maxMotorSpeed);

                if (_maxMotorSpeed != null)
                {
                    _maxMotorSpeed.Changed += OnSensorConfigurationChanged;

                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Recomputes and writes the refresh frequency before notifying, so listeners read the
        /// updated value. No subscription to it is made in this class.
        /// </summary>
        protected void OnConfigurationParameterChanged(object sender, GenericEventArgs<IParameterModel> genericEventArgs)
        {
            CalculateRefreshFrequency();
            OnRaiseChangedEvent();
        }

        protected void OnRefreshFrequencyChanged(object sender, GenericEventArgs<IParameterModel> genericEventArgs)
        {
            OnRaiseChangedEvent();
        }

        void OnSensorConfigurationChanged(object sender, GenericEventArgs<IParameterModel> genericEventArgs)
        {
            OnRaiseChangedEvent();
        }

        protected virtual void OnRaiseChangedEvent()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True if either the relative or the absolute commutation member reads as mainSensor. Both
        /// members must have been found, otherwise the result is false. If one read fails, the
        /// other read still decides.
        /// </summary>
        bool IsCommutationConfiguredForSensor(long mainSensor)
        {
            bool ret = false;

            if (_commutationSensorRelative != null && _commutationSensorAbsolute != null)
            {
                long parameterValue = 0;
                string dummy = string.Empty;
                if (_commutationSensorRelative.GetValue(ref parameterValue, ref dummy))
                {
                    if (parameterValue == mainSensor)
                    {
                        ret = true;
                    }
                }
                if (_commutationSensorAbsolute.GetValue(ref parameterValue, ref dummy))
                {
                    if (parameterValue == mainSensor)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        bool IsMainSensorConfiguredForSensor(long mainSensor)
        {
            bool ret = false;

            if (_mainSensor != null)
            {
                long parameterValue = 0;
                string dummy = string.Empty;
                // The explicit long type argument matches the comparison against MainSensor2Type.
                if (_mainSensor.GetValue<long>(ref parameterValue, ref dummy))
                {
                    if (parameterValue == mainSensor)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Asks the overridable calculation for a value and writes it to the refresh frequency
        /// parameter. It returns the SetValue result, or false when there is no parameter or the
        /// calculation declines.
        /// </summary>
        public bool CalculateRefreshFrequency()
        {
            bool ret = false;

            double refreshFrequency = 0;
            if (_refreshFrequencyParameter != null && CalculateRefreshFrequency(ref refreshFrequency))
            {
                ret = _refreshFrequencyParameter.SetValue(refreshFrequency);
            }

            return ret;
        }

        /// <summary>
        /// The base version always declines. A refresh frequency is therefore only written when a
        /// derived class overrides this method.
        /// </summary>
        public virtual bool CalculateRefreshFrequency(ref double refreshFrequency)
        {
            return false;
        }

        bool CalculateMinRefreshFrequency(ref double minRefreshFrequency)
        {
            bool ret = false;

            double polePairNumber = 0;
            double maxMotorSpeed = 0;
            if (GetPolePairNumberValue(ref polePairNumber) && GetMaxMotorSpeedValue(ref maxMotorSpeed))
            {
                // Minimum = max motor speed × pole pairs × 0.25, then divided by 1000 to give kHz.
                // Example: 6000 × 4 × 0.25 = 6000, and 6000 / 1000 = 6 kHz.
                minRefreshFrequency = maxMotorSpeed * polePairNumber * 0.250;
                minRefreshFrequency = minRefreshFrequency / 1000;    // kHz

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// True only when both the current refresh frequency and the minimum can be read and the
        /// current value is lower. Any failed read gives false, so missing data is never reported
        /// as too low.
        /// </summary>
        public bool IsRefreshFrequencyTooLowForCommutation()
        {
            bool ret = false;

            double minRefreshFrequency = 0;
            double refreshFrequency = 0;
            if (GetRefreshFrequencyValue(ref refreshFrequency))
            {
                if (CalculateMinRefreshFrequency(ref minRefreshFrequency))
                {
                    if (refreshFrequency < minRefreshFrequency)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        bool GetPolePairNumberValue(ref double polePairNumber)
        {
            bool ret = false;

            string dummy = string.Empty;
            if (_polePairNumber != null)
            {
                // The value is read as double so it can be multiplied directly in
                // CalculateMinRefreshFrequency.
                ret = _polePairNumber.GetValue(ref polePairNumber, ref dummy);
            }

            return ret;
        }

        bool GetMaxMotorSpeedValue(ref double maxMotorSpeed)
        {
            bool ret = false;

            string dummy = string.Empty;
            if (_maxMotorSpeed != null)
            {
                ret = _maxMotorSpeed.GetValue<double>(ref maxMotorSpeed, ref dummy);
            }

            return ret;
        }

        bool GetRefreshFrequencyValue(ref double refreshFrequency)
        {
            bool ret = false;

            string dummy = string.Empty;
            if (RefreshFrequencyParameter != null)
            {
                ret = RefreshFrequencyParameter.GetValue<double>(ref refreshFrequency, ref dummy);
            }

            return ret;
        }

        /// <summary>
        /// Example: a reading of 2.0 is below 2.5 and gives true. A reading of 2.5 or a failed read
        /// gives false.
        /// </summary>
        public bool IsRefreshFrequencyTooLowForMainSensor()
        {
            bool ret = false;

            double refreshFrequency = 0;
            
            if (GetRefreshFrequencyValue(ref refreshFrequency))
            {
                if (refreshFrequency < MinRefreshFrequencyForMainSensor)
                {
                    ret = true;
                }
            }

            return ret;
        }
    }
}
