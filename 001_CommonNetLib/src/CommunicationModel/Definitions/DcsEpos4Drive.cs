/*
 * Builds the drive parameter map for one EPOS4 axis by giving every property inherited from
 * DcsDeviceDrive a CANopenObject with a fixed index, a subindex and the axis id. Construction runs
 * in two passes: the base constructor first fills every property with zero placeholders, then this
 * class's constructor stores the axis id and runs its own Default, which reassigns each of those
 * properties. The axis id is read from a readonly field, so every object built by one instance
 * carries the same id. Moving to another axis therefore needs a new instance.
 */
namespace CommonNetLib.CommunicationModel.Definitions
{
    /// <summary>
    /// Its Default and group methods are private and share names with the base methods, so they
    /// hide rather than override them. Both sets run, the base set first.
    /// </summary>
    public class DcsEpos4Drive : DcsDeviceDrive
    {
        #region Fields

        /// <summary>
        /// Set only in the constructors and read by every group method. Because it is readonly,
        /// changing it after construction is impossible.
        /// </summary>
        readonly ushort _axisId;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the map for axis id 0. It is otherwise the same as the ushort constructor.
        /// </summary>
        public DcsEpos4Drive()
        {
            _axisId = 0;
            // Must come after the _axisId assignment, because the group methods read the field.
            // Called earlier, every object would be built with the field's default of 0, whatever
            // axis was requested.
            Default();
        }

        /// <summary>
        /// For example, with axisId 2 the node id entry becomes index 0x2000, subindex 0x00 and
        /// axis 2, and every other entry carries the same 2.
        /// </summary>
        public DcsEpos4Drive(ushort axisId)
        {
            _axisId = axisId;
            Default();
        }

        #endregion

        #region Own methods

        /// <summary>
        /// Calls the same groups in the same order as the base Default. Each group reassigns every
        /// property that its base counterpart set, so no placeholder survives construction.
        /// </summary>
        void Default()
        {
            DefaultCommunication();
            DefaultController();
            DefaultPowerSupply();
            DefaultAxisConfiguration();
            DefaultMotorData();
            DefaultGear();
            DefaultDigitalHallSensor();
            DefaultDigitalIncrementalEncoder1();
            DefaultDigitalIncrementalEncoder2();
            DefaultSsiEncoder();
            DefaultAnalogIncrementalEncoder();
            DefaultHoming();
            DefaultTuning();
            DefaultStandstillWindow();
            DefaultHoldingBrake();
            DefaultActualValues();
            DefaultTemperatures();
            DefaultDigitalInputs();
            DefaultDigitalOutputs();
            DefaultAnalogInputs();
            DefaultAnalogOutputs();
        }

        void DefaultCommunication()
        {
            // A whole-index entry: subindex 0x00 under index 0x2000, tagged with this instance's
            // axis id.
            NodeId = new CANopenObject(0x2000, 0x00, _axisId);
        }

        void DefaultController()
        {
            ActiveControllerType = new CANopenObject(0x2011, 0x00, _axisId);
        }

        void DefaultPowerSupply()
        {
            // Both limits share index 0x2201 and differ only in subindex.
            PowerSupplyUndervoltageLimit = new CANopenObject(0x2201, 0x01, _axisId);
            PowerSupplyOvervoltageLimit = new CANopenObject(0x2201, 0x02, _axisId);
        }

        void DefaultAxisConfiguration()
        {
            SensorsConfiguration = new CANopenObject(0x3000, 0x01, _axisId);
            ControlStructure = new CANopenObject(0x3000, 0x02, _axisId);
            CommutationSensors = new CANopenObject(0x3000, 0x03, _axisId);
        }

        void DefaultMotorData()
        {
            NominalCurrent = new CANopenObject(0x3001, 0x01, _axisId);
            OutputCurrentLimit = new CANopenObject(0x3001, 0x02, _axisId);
            PolePairNumber = new CANopenObject(0x3001, 0x03, _axisId);
            ThermalTimeConstantWinding = new CANopenObject(0x3001, 0x04, _axisId);
            TorqueConstant = new CANopenObject(0x3001, 0x05, _axisId);
        }

        void DefaultGear()
        {
            // GearConfiguration takes subindex 0x00 of index 0x3003, and the four following
            // entries take 0x01 to 0x04 of that same index.
            GearConfiguration = new CANopenObject(0x3003, 0x00, _axisId);
            GearRatioNumerator = new CANopenObject(0x3003, 0x01, _axisId);
            GearRatioDenominator = new CANopenObject(0x3003, 0x02, _axisId);
            GearMaxSpeed = new CANopenObject(0x3003, 0x03, _axisId);
            GearMiscellaneousConfiguration = new CANopenObject(0x3003, 0x04, _axisId);
        }

        void DefaultDigitalHallSensor()
        {
            DigitalHallSensorType = new CANopenObject(0x301A, 0x01, _axisId);
            HallsensorPattern = new CANopenObject(0x301A, 0x02, _axisId);
        }

        void DefaultDigitalIncrementalEncoder1()
        {
            DigitalIncrementalEncoder1PulseNumber = new CANopenObject(0x3010, 0x01, _axisId);
            DigitalIncrementalEncoder1Type = new CANopenObject(0x3010, 0x02, _axisId);
            // Subindexes 0x03 and 0x04 of index 0x3010 are not mapped here; the mounting position
            // jumps to 0x05.
            DigitalIncrementalEncoder1MountingPosition = new CANopenObject(0x3010, 0x05, _axisId);
        }

        void DefaultDigitalIncrementalEncoder2()
        {
            DigitalIncrementalEncoder2PulseNumber = new CANopenObject(0x3020, 0x01, _axisId);
            DigitalIncrementalEncoder2Type = new CANopenObject(0x3020, 0x02, _axisId);
        }

        /// <summary>
        /// The entries are not listed in subindex order: 0x0A and 0x0B come first, then 0x01 to
        /// 0x09.
        /// </summary>
        void DefaultSsiEncoder()
        {
            SsiCommutationOffsetValue = new CANopenObject(0x3012, 0x0A, _axisId);
            SsiEncoderMountingPosition = new CANopenObject(0x3012, 0x0B, _axisId);
            SsiEncoderDataRate = new CANopenObject(0x3012, 0x01, _axisId);
            SsiEncoderNumberOfDataBits = new CANopenObject(0x3012, 0x02, _axisId);
            SsiEncodingType = new CANopenObject(0x3012, 0x03, _axisId);
            SsiEncoderTransmitWaitTime = new CANopenObject(0x3012, 0x04, _axisId);
            SsiEncoderTimeoutTime = new CANopenObject(0x3012, 0x05, _axisId);
            SsiEncoderSpecialBits = new CANopenObject(0x3012, 0x06, _axisId);
            SsiEncoderRefreshFrequency = new CANopenObject(0x3012, 0x07, _axisId);
            SsiEncoderInitTime = new CANopenObject(0x3012, 0x08, _axisId);
            SsiEncoderNumberOfPositionBits = new CANopenObject(0x3012, 0x09, _axisId);
        }

        void DefaultAnalogIncrementalEncoder()
        {
            AnalogIncrementalEncoderType = new CANopenObject(0x3011, 0x01, _axisId);
            AnalogIncrementalEncoderResolution = new CANopenObject(0x3011, 0x02, _axisId);
        }

        void DefaultHoming()
        {
            // Each homing value has an index of its own (0x30B0, 0x30B1, 0x30B2), each at subindex
            // 0x00.
            HomePosition = new CANopenObject(0x30B0, 0x00, _axisId);
            HomeOffset = new CANopenObject(0x30B1, 0x00, _axisId);
            HomingCurrentThreshold = new CANopenObject(0x30B2, 0x00, _axisId);
        }

        void DefaultTuning()
        {
            IdentifyTorqueConstant = new CANopenObject(0x324B, 0x03, _axisId);
        }

        void DefaultStandstillWindow()
        {
            StandstillWindow = new CANopenObject(0x30E0, 0x01, _axisId);
            StandstillWindowTime = new CANopenObject(0x30E0, 0x02, _axisId);
            StandstillWindowTimeout = new CANopenObject(0x30E0, 0x03, _axisId);
        }

        void DefaultHoldingBrake()
        {
            HoldingBrakeRiseTime = new CANopenObject(0x3158, 0x01, _axisId);
            HoldingBrakeFallTime = new CANopenObject(0x3158, 0x02, _axisId);
            // Subindex 0x03 of index 0x3158 is not mapped; the two voltages use 0x04 and 0x05.
            HoldingBrakeMaximalVoltage = new CANopenObject(0x3158, 0x04, _axisId);
            HoldingBrakeReducedVoltage = new CANopenObject(0x3158, 0x05, _axisId);
        }

        void DefaultActualValues()
        {
            CurrentActualValueAveraged = new CANopenObject(0x30D1, 0x01, _axisId);
            TorqueActualValueAveraged = new CANopenObject(0x30D2, 0x01, _axisId);
            VelocityActualValueAveraged = new CANopenObject(0x30D3, 0x01, _axisId);
        }

        void DefaultTemperatures()
        {
            TemperaturePowerStage = new CANopenObject(0x3201, 0x01, _axisId);
            // Current and maximum power-stage temperatures share index 0x3201, at subindexes 0x01
            // and 0x04.
            MaxTemperaturePowerStage = new CANopenObject(0x3201, 0x04, _axisId);
        }

        void DefaultDigitalInputs()
        {
            DigitalInputPropertiesLogicState = new CANopenObject(0x3141, 0x01, _axisId);
            DigitalInputPropertiesPolarity = new CANopenObject(0x3141, 0x02, _axisId);
            DigInPropertiesPolarity = new CANopenObject(0x3141, 0x02, _axisId);
            ConfigurationOfDigitalInput1 = new CANopenObject(0x3142, 0x01, _axisId);
            ConfigurationOfDigitalInput2 = new CANopenObject(0x3142, 0x02, _axisId);
            ConfigurationOfDigitalInput3 = new CANopenObject(0x3142, 0x03, _axisId);
            ConfigurationOfDigitalInput4 = new CANopenObject(0x3142, 0x04, _axisId);
            ConfigurationOfDigitalInput5 = new CANopenObject(0x3142, 0x05, _axisId);
            ConfigurationOfDigitalInput6 = new CANopenObject(0x3142, 0x06, _axisId);
            ConfigurationOfDigitalInput7 = new CANopenObject(0x3142, 0x07, _axisId);
            ConfigurationOfDigitalInput8 = new CANopenObject(0x3142, 0x08, _axisId);
        }

        void DefaultDigitalOutputs()
        {
            DigitalOutputPropertiesLogicState = new CANopenObject(0x3150, 0x01, _axisId);
            DigitalOutputPropertiesPolarity = new CANopenObject(0x3150, 0x02, _axisId);
            ConfigurationOfDigitalOutput1 = new CANopenObject(0x3151, 0x01, _axisId);
            ConfigurationOfDigitalOutput2 = new CANopenObject(0x3151, 0x02, _axisId);
            ConfigurationOfDigitalOutput3 = new CANopenObject(0x3151, 0x03, _axisId);
        }

        void DefaultAnalogInputs()
        {
            // Both analog input entries are whole-index objects at subindex 0x00. The set-value
            // points below sit under 0x3170 for current and 0x3171 for velocity.
            AnalogInputProperties = new CANopenObject(0x3160, 0x00, _axisId);
            AnalogInputConfiguration = new CANopenObject(0x3161, 0x00, _axisId);

            AnalogCurrentSetValueFirstVoltage = new CANopenObject(0x3170, 0x01, _axisId);
            AnalogCurrentSetValueFirstCurrent = new CANopenObject(0x3170, 0x02, _axisId);
            AnalogCurrentSetValueSecondVoltage = new CANopenObject(0x3170, 0x03, _axisId);
            AnalogCurrentSetValueSecondCurrent = new CANopenObject(0x3170, 0x04, _axisId);
            AnalogVelocitySetValueFirstVoltage = new CANopenObject(0x3171, 0x01, _axisId);
            AnalogVelocitySetValueFirstVelocity = new CANopenObject(0x3171, 0x02, _axisId);
            AnalogVelocitySetValueSecondVoltage = new CANopenObject(0x3171, 0x03, _axisId);
            AnalogVelocitySetValueSecondVelocity = new CANopenObject(0x3171, 0x04, _axisId);
        }

        void DefaultAnalogOutputs()
        {
            // Analog output configuration sits under 0x3181 and the general-purpose states under
            // 0x3182, each at subindexes 0x01 and 0x02.
            ConfigurationOfAnalogOutput1 = new CANopenObject(0x3181, 0x01, _axisId);
            ConfigurationOfAnalogOutput2 = new CANopenObject(0x3181, 0x02, _axisId);
            AnalogOutputGeneralPurposeAState = new CANopenObject(0x3182, 0x01, _axisId);
            AnalogOutputGeneralPurposeBState = new CANopenObject(0x3182, 0x02, _axisId);
        }

        #endregion
    }
}
