// ReSharper disable UnusedMember.Local

namespace CommonNetLib.CommunicationModel.Definitions
{
    /// <summary>
    /// Holds one CANopenObject per drive parameter, grouped by region. This class only builds
    /// placeholders; a derived type such as DcsEpos4Drive replaces each one with a real index and
    /// subindex.
    /// </summary>
    public class DcsDeviceDrive
    {
        /// <summary>
        /// Runs Default so that no property is null once construction ends. In a derived class,
        /// this body runs before the derived constructor body does.
        /// </summary>
        public DcsDeviceDrive()
        {
            // Default is private and not virtual, so this call always reaches the placeholder
            // version in this class, even when the object being built is a DcsEpos4Drive.
            Default();
        }

        #region Properties

        #region Communication

        /// <summary>
        /// Every property has a public setter, so a caller may swap in another CANopenObject after
        /// Default has run. Nothing in this class checks or restores the value afterwards.
        /// </summary>
        public CANopenObject NodeId { get; set; }

        #endregion

        #region Controller

        public CANopenObject ActiveControllerType { get; set; }

        #endregion

        #region Power supply

        /// <summary>
        /// The two limits are separate objects. The EPOS4 subclass gives them the same index and
        /// subindexes 0x01 and 0x02.
        /// </summary>
        public CANopenObject PowerSupplyUndervoltageLimit { get; set; }

        public CANopenObject PowerSupplyOvervoltageLimit { get; set; }

        #endregion

        #region Axis configuration

        public CANopenObject SensorsConfiguration { get; set; }

        public CANopenObject ControlStructure { get; set; }

        public CANopenObject CommutationSensors { get; set; }

        #endregion

        #region Motor data

        /// <summary>
        /// The EPOS4 subclass puts all five motor entries under one index, with subindexes 0x01 to
        /// 0x05 in the order declared here.
        /// </summary>
        public CANopenObject NominalCurrent { get; set; }

        public CANopenObject OutputCurrentLimit { get; set; }

        public CANopenObject PolePairNumber { get; set; }

        public CANopenObject ThermalTimeConstantWinding { get; set; }

        public CANopenObject TorqueConstant { get; set; }

        #endregion

        #region Gear

        /// <summary>
        /// In the EPOS4 subclass, GearConfiguration takes subindex 0x00 of the gear index, and the
        /// other four gear entries take 0x01 to 0x04.
        /// </summary>
        public CANopenObject GearConfiguration { get; set; }

        public CANopenObject GearRatioNumerator { get; set; }

        public CANopenObject GearRatioDenominator { get; set; }

        public CANopenObject GearMaxSpeed { get; set; }

        public CANopenObject GearMiscellaneousConfiguration { get; set; }

        #endregion

        #region Digital HALL sensor

        public CANopenObject DigitalHallSensorType { get; set; }

        public CANopenObject HallsensorPattern { get; set; }

        #endregion

        #region Digital incremental encoder 1

        public CANopenObject DigitalIncrementalEncoder1PulseNumber { get; set; }

        public CANopenObject DigitalIncrementalEncoder1Type { get; set; }

        public CANopenObject DigitalIncrementalEncoder1MountingPosition { get; set; }

        #endregion

        #region Digital incremental encoder 2

        public CANopenObject DigitalIncrementalEncoder2PulseNumber { get; set; }

        public CANopenObject DigitalIncrementalEncoder2Type { get; set; }

        #endregion

        #region SSI encoder

        /// <summary>
        /// Eleven SSI entries, the largest group. The EPOS4 subclass maps all of them to one index,
        /// but not in declaration order of subindex.
        /// </summary>
        public CANopenObject SsiCommutationOffsetValue { get; set; }

        public CANopenObject SsiEncoderMountingPosition { get; set; }

        public CANopenObject SsiEncoderDataRate { get; set; }

        public CANopenObject SsiEncoderNumberOfDataBits { get; set; }

        public CANopenObject SsiEncodingType { get; set; }

        public CANopenObject SsiEncoderTransmitWaitTime { get; set; }

        public CANopenObject SsiEncoderTimeoutTime { get; set; }

        public CANopenObject SsiEncoderSpecialBits { get; set; }

        public CANopenObject SsiEncoderRefreshFrequency { get; set; }

        public CANopenObject SsiEncoderInitTime { get; set; }

        public CANopenObject SsiEncoderNumberOfPositionBits { get; set; }

        #endregion

        #region Analog incremental encoder

        public CANopenObject AnalogIncrementalEncoderType { get; set; }

        public CANopenObject AnalogIncrementalEncoderResolution { get; set; }

        #endregion

        #region Homing

        /// <summary>
        /// Unlike most groups, the three homing entries get three different indexes in the EPOS4
        /// subclass, each with subindex 0x00.
        /// </summary>
        public CANopenObject HomePosition { get; set; }

        public CANopenObject HomeOffset { get; set; }

        public CANopenObject HomingCurrentThreshold { get; set; }

        #endregion

        #region Tuning

        public CANopenObject IdentifyTorqueConstant { get; set; }

        #endregion

        #region Standstill window

        public CANopenObject StandstillWindow { get; set; }

        public CANopenObject StandstillWindowTime { get; set; }

        public CANopenObject StandstillWindowTimeout { get; set; }

        #endregion

        #region Holding brake

        public CANopenObject HoldingBrakeRiseTime { get; set; }

        public CANopenObject HoldingBrakeFallTime { get; set; }

        public CANopenObject HoldingBrakeMaximalVoltage { get; set; }

        public CANopenObject HoldingBrakeReducedVoltage { get; set; }

        #endregion

        #region Actual values

        /// <summary>
        /// Each averaged value gets its own index in the EPOS4 subclass, always with subindex 0x01.
        /// </summary>
        public CANopenObject CurrentActualValueAveraged { get; set; }

        public CANopenObject TorqueActualValueAveraged { get; set; }

        public CANopenObject VelocityActualValueAveraged { get; set; }

        #endregion

        #region Temperatures

        public CANopenObject TemperaturePowerStage { get; set; }

        public CANopenObject MaxTemperaturePowerStage { get; set; }

        #endregion

        #region Digital inputs

        /// <summary>
        /// The properties in this group and the next three have no blank lines between them, but
        /// they follow the same rule: only the matching group method below assigns them.
        /// </summary>
        public CANopenObject DigitalInputPropertiesLogicState { get; set; }
        public CANopenObject DigitalInputPropertiesPolarity { get; set; }
        public CANopenObject DigInPropertiesPolarity { get; set; }
        public CANopenObject ConfigurationOfDigitalInput1 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput2 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput3 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput4 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput5 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput6 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput7 { get; set; }
        public CANopenObject ConfigurationOfDigitalInput8 { get; set; }

        #endregion

        #region Digital outputs

        /// <summary>
        /// Two property objects, then one configuration entry for each of outputs 1 to 3. The
        /// subclass keeps these under two indexes, one for each kind.
        /// </summary>
        public CANopenObject DigitalOutputPropertiesLogicState { get; set; }
        public CANopenObject DigitalOutputPropertiesPolarity { get; set; }
        public CANopenObject ConfigurationOfDigitalOutput1 { get; set; }
        public CANopenObject ConfigurationOfDigitalOutput2 { get; set; }
        public CANopenObject ConfigurationOfDigitalOutput3 { get; set; }

        #endregion

        #region Analog inputs

        /// <summary>
        /// AnalogInputProperties and AnalogInputConfiguration each take a whole index with subindex
        /// 0x00 in the EPOS4 subclass. The set-value pairs below share two further indexes.
        /// </summary>
        public CANopenObject AnalogInputProperties { get; set; }

        public CANopenObject AnalogInputConfiguration { get; set; }

        /// <summary>
        /// Four pairs, each a first and a second point: voltage with current, then voltage with
        /// velocity. Each value is its own object rather than a combined structure.
        /// </summary>
        public CANopenObject AnalogCurrentSetValueFirstVoltage { get; set; }
        public CANopenObject AnalogCurrentSetValueFirstCurrent { get; set; }
        public CANopenObject AnalogCurrentSetValueSecondVoltage { get; set; }
        public CANopenObject AnalogCurrentSetValueSecondCurrent { get; set; }
        public CANopenObject AnalogVelocitySetValueFirstVoltage { get; set; }
        public CANopenObject AnalogVelocitySetValueFirstVelocity { get; set; }
        public CANopenObject AnalogVelocitySetValueSecondVoltage { get; set; }
        public CANopenObject AnalogVelocitySetValueSecondVelocity { get; set; }

        #endregion

        #region Analog outputs

        /// <summary>
        /// Two configuration entries and two general-purpose states. The EPOS4 subclass maps each
        /// pair to its own index with subindexes 0x01 and 0x02.
        /// </summary>
        public CANopenObject ConfigurationOfAnalogOutput1 { get; set; }
        public CANopenObject ConfigurationOfAnalogOutput2 { get; set; }
        public CANopenObject AnalogOutputGeneralPurposeAState { get; set; }
        public CANopenObject AnalogOutputGeneralPurposeBState { get; set; }

        #endregion

        #endregion

        #region Own methods

        /// <summary>
        /// Calls the group methods in region order. Each method assigns only its own group's
        /// properties, so changing the order does not change the result. A property added to the
        /// class must also be assigned in its group method, or it stays null after construction.
        /// </summary>
        void Default()
        {
            // The group methods are private, so a subclass cannot override them; it has to declare
            // its own set and its own Default to replace these values.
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

        /// <summary>
        /// Every placeholder in this class uses index 0x0000, subindex 0x00 and 0 as the third
        /// argument. Until a subclass replaces them, all properties share one index and subindex.
        /// </summary>
        void DefaultCommunication()
        {
            NodeId = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultController()
        {
            ActiveControllerType = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Creates both limits as placeholders. Neither one carries a voltage value at this point.
        /// </summary>
        void DefaultPowerSupply()
        {
            PowerSupplyUndervoltageLimit = new CANopenObject(0x0000, 0x00, 0);
            PowerSupplyOvervoltageLimit = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultAxisConfiguration()
        {
            SensorsConfiguration = new CANopenObject(0x0000, 0x00, 0);
            ControlStructure = new CANopenObject(0x0000, 0x00, 0);
            CommutationSensors = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Five placeholders, one for each motor-data property. Each call creates a new object, so
        /// no two properties share an instance.
        /// </summary>
        void DefaultMotorData()
        {
            NominalCurrent = new CANopenObject(0x0000, 0x00, 0);
            OutputCurrentLimit = new CANopenObject(0x0000, 0x00, 0);
            PolePairNumber = new CANopenObject(0x0000, 0x00, 0);
            ThermalTimeConstantWinding = new CANopenObject(0x0000, 0x00, 0);
            TorqueConstant = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Includes GearConfiguration alongside the four ratio and speed entries, which keeps the
        /// group's count equal to that in the EPOS4 subclass.
        /// </summary>
        void DefaultGear()
        {
            GearConfiguration = new CANopenObject(0x0000, 0x00, 0);
            GearRatioNumerator = new CANopenObject(0x0000, 0x00, 0);
            GearRatioDenominator = new CANopenObject(0x0000, 0x00, 0);
            GearMaxSpeed = new CANopenObject(0x0000, 0x00, 0);
            GearMiscellaneousConfiguration = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultDigitalHallSensor()
        {
            DigitalHallSensorType = new CANopenObject(0x0000, 0x00, 0);
            HallsensorPattern = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultDigitalIncrementalEncoder1()
        {
            DigitalIncrementalEncoder1PulseNumber = new CANopenObject(0x0000, 0x00, 0);
            DigitalIncrementalEncoder1Type = new CANopenObject(0x0000, 0x00, 0);
            DigitalIncrementalEncoder1MountingPosition = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultDigitalIncrementalEncoder2()
        {
            DigitalIncrementalEncoder2PulseNumber = new CANopenObject(0x0000, 0x00, 0);
            DigitalIncrementalEncoder2Type = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// All eleven SSI properties are assigned here, in declaration order. The subclass assigns
        /// the same eleven but lists the subindexes out of order.
        /// </summary>
        void DefaultSsiEncoder()
        {
            SsiCommutationOffsetValue = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderMountingPosition = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderDataRate = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderNumberOfDataBits = new CANopenObject(0x0000, 0x00, 0);
            SsiEncodingType = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderTransmitWaitTime = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderTimeoutTime = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderSpecialBits = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderRefreshFrequency = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderInitTime = new CANopenObject(0x0000, 0x00, 0);
            SsiEncoderNumberOfPositionBits = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultAnalogIncrementalEncoder()
        {
            AnalogIncrementalEncoderType = new CANopenObject(0x0000, 0x00, 0);
            AnalogIncrementalEncoderResolution = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Three homing placeholders. Each gets a separate index later in the subclass, not a
        /// shared one.
        /// </summary>
        void DefaultHoming()
        {
            HomePosition = new CANopenObject(0x0000, 0x00, 0);
            HomeOffset = new CANopenObject(0x0000, 0x00, 0);
            HomingCurrentThreshold = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultTuning()
        {
            IdentifyTorqueConstant = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultStandstillWindow()
        {
            StandstillWindow = new CANopenObject(0x0000, 0x00, 0);
            StandstillWindowTime = new CANopenObject(0x0000, 0x00, 0);
            StandstillWindowTimeout = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Four brake placeholders. The subclass numbers them 0x01, 0x02, 0x04 and 0x05, so no
        /// property here maps to subindex 0x03 there.
        /// </summary>
        void DefaultHoldingBrake()
        {
            HoldingBrakeRiseTime = new CANopenObject(0x0000, 0x00, 0);
            HoldingBrakeFallTime = new CANopenObject(0x0000, 0x00, 0);
            HoldingBrakeMaximalVoltage = new CANopenObject(0x0000, 0x00, 0);
            HoldingBrakeReducedVoltage = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultActualValues()
        {
            CurrentActualValueAveraged = new CANopenObject(0x0000, 0x00, 0);
            TorqueActualValueAveraged = new CANopenObject(0x0000, 0x00, 0);
            VelocityActualValueAveraged = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultTemperatures()
        {
            TemperaturePowerStage = new CANopenObject(0x0000, 0x00, 0);
            MaxTemperaturePowerStage = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Eleven assignments: two property objects, the DigInPropertiesPolarity entry, and the
        /// eight per-input configurations.
        /// </summary>
        void DefaultDigitalInputs()
        {
            DigitalInputPropertiesLogicState = new CANopenObject(0x0000, 0x00, 0);
            DigitalInputPropertiesPolarity = new CANopenObject(0x0000, 0x00, 0);
            DigInPropertiesPolarity = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput1 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput2 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput3 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput4 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput5 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput6 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput7 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalInput8 = new CANopenObject(0x0000, 0x00, 0);
        }

        void DefaultDigitalOutputs()
        {
            DigitalOutputPropertiesLogicState = new CANopenObject(0x0000, 0x00, 0);
            DigitalOutputPropertiesPolarity = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalOutput1 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalOutput2 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfDigitalOutput3 = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// The blank line separates the two whole-index entries from the eight set-value points,
        /// mirroring the layout in the subclass.
        /// </summary>
        void DefaultAnalogInputs()
        {
            AnalogInputProperties = new CANopenObject(0x0000, 0x00, 0);
            AnalogInputConfiguration = new CANopenObject(0x0000, 0x00, 0);

            AnalogCurrentSetValueFirstVoltage = new CANopenObject(0x0000, 0x00, 0);
            AnalogCurrentSetValueFirstCurrent = new CANopenObject(0x0000, 0x00, 0);
            AnalogCurrentSetValueSecondVoltage = new CANopenObject(0x0000, 0x00, 0);
            AnalogCurrentSetValueSecondCurrent = new CANopenObject(0x0000, 0x00, 0);
            AnalogVelocitySetValueFirstVoltage = new CANopenObject(0x0000, 0x00, 0);
            AnalogVelocitySetValueFirstVelocity = new CANopenObject(0x0000, 0x00, 0);
            AnalogVelocitySetValueSecondVoltage = new CANopenObject(0x0000, 0x00, 0);
            AnalogVelocitySetValueSecondVelocity = new CANopenObject(0x0000, 0x00, 0);
        }

        /// <summary>
        /// Last group called by Default. When it returns, every property declared in the class
        /// holds a placeholder object.
        /// </summary>
        void DefaultAnalogOutputs()
        {
            ConfigurationOfAnalogOutput1 = new CANopenObject(0x0000, 0x00, 0);
            ConfigurationOfAnalogOutput2 = new CANopenObject(0x0000, 0x00, 0);
            AnalogOutputGeneralPurposeAState = new CANopenObject(0x0000, 0x00, 0);
            AnalogOutputGeneralPurposeBState = new CANopenObject(0x0000, 0x00, 0);
        }

        #endregion
    }
}
