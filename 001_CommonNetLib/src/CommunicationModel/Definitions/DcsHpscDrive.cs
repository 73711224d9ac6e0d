/*
 * Fills the object addresses of a drive type into members inherited from DcsDeviceDrive, plus two
 * sensorless entries declared here. Each constructor stores the axis id and then calls Default,
 * which runs one Default* method per feature group. Each group writes its own members and reads
 * only _axisId, so the groups don't depend on their call order. Groups with empty bodies assign
 * nothing, leaving those inherited members as the base class set them. Objects in 0x3000–0x32FF
 * shift by (axisId-1)*0x300 for axisId above 1, while those at 0x2000–0x2201 never shift.
 */
namespace CommonNetLib.CommunicationModel.Definitions {
    public class DcsHpscDrive : DcsDeviceDrive {
        /// <summary>
        /// Must be set before Default runs because every Default* method reads it; assigned
        /// afterwards, all objects would be built with the field's default 0.
        /// </summary>
        private readonly ushort _axisId;
        public CANopenObject ElectricalRotorAngleSensorlessPositionDetection { get; set; }
        public CANopenObject ElectricalRotorAngleReferenceSensor { get; set; }

        /// <summary>
        /// Axis 0, which maps the same as axis 1.
        /// </summary>
        public DcsHpscDrive()
        {
            _axisId = 0;
            Default();
        }
        
        public DcsHpscDrive(ushort axisId)
        {
            _axisId = axisId;
            Default();
        }


        /// <summary>
        /// The calls touch disjoint members, so adding a group means adding one method and one call
        /// here.
        /// </summary>
        private void Default()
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
            DefaultSensorless();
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

        private void DefaultCommunication() {
            NodeId = new CANopenObject(0x2000, 0x00, _axisId);
        }

        /// <summary>
        /// Also sets the two power-supply voltage limits at 0x2201 sub-indices 1 and 2, which
        /// DefaultPowerSupply does not touch. Together with DefaultCommunication these match the
        /// addresses built by DcsCommunication.
        /// </summary>
        private void DefaultController() {
            ActiveControllerType = new CANopenObject(0x2011, 0x00, _axisId);
            
            PowerSupplyUndervoltageLimit = new CANopenObject(0x2201, 0x01, _axisId);
            PowerSupplyOvervoltageLimit = new CANopenObject(0x2201, 0x02, _axisId);
        }

        private void DefaultPowerSupply() {
            
        }

        private void DefaultAxisConfiguration() {
            SensorsConfiguration = new CANopenObject(0x3000, 0x01, _axisId);
            ControlStructure = new CANopenObject(0x3000, 0x02, _axisId);
            CommutationSensors = new CANopenObject(0x3000, 0x03, _axisId);
        }

        /// <summary>
        /// Five motor parameters share index 0x3001 at sub-indices 1–5. On axis 3 the offset
        /// 2*0x300 = 0x600 turns the index into 0x3601.
        /// </summary>
        private void DefaultMotorData() {
            NominalCurrent = new CANopenObject(0x3001, 0x01, _axisId);
            OutputCurrentLimit = new CANopenObject(0x3001, 0x02, _axisId);
            PolePairNumber = new CANopenObject(0x3001, 0x03, _axisId);
            ThermalTimeConstantWinding = new CANopenObject(0x3001, 0x04, _axisId);
            TorqueConstant = new CANopenObject(0x3001, 0x05, _axisId);
        }

        private void DefaultGear() {
            // Sub-index 0 of 0x3003 is its own object here, unlike the hall sensor and encoder
            // groups, which start at sub-index 1.
            GearConfiguration = new CANopenObject(0x3003, 0x00, _axisId);
            GearRatioNumerator = new CANopenObject(0x3003, 0x01, _axisId);
            GearRatioDenominator = new CANopenObject(0x3003, 0x02, _axisId);
            GearMaxSpeed = new CANopenObject(0x3003, 0x03, _axisId);
            GearMiscellaneousConfiguration = new CANopenObject(0x3003, 0x04, _axisId);
        }

        private void DefaultDigitalHallSensor() {
            DigitalHallSensorType = new CANopenObject(0x301A, 0x01, _axisId);
            HallsensorPattern = new CANopenObject(0x301A, 0x02, _axisId);
        }

        private void DefaultDigitalIncrementalEncoder1() {
            DigitalIncrementalEncoder1PulseNumber = new CANopenObject(0x3010, 0x01, _axisId);
            DigitalIncrementalEncoder1Type = new CANopenObject(0x3010, 0x02, _axisId);
        }

        private void DefaultDigitalIncrementalEncoder2() {
            
        }

        private void DefaultSsiEncoder() {
            
        }

        private void DefaultAnalogIncrementalEncoder() {
            
        }
        
        private void DefaultSensorless() {
            // 0x3242 lies in the 0x3000 range, so on axis 2 it becomes 0x3542, still inside that
            // axis's 0x3300–0x35FF block.
            ElectricalRotorAngleSensorlessPositionDetection = new CANopenObject(0x3242, 0x01, _axisId);            
            ElectricalRotorAngleReferenceSensor = new CANopenObject(0x3242, 0x02, _axisId);
        }

        private void DefaultHoming() {
            
        }

        private void DefaultTuning() {
            
        }

        private void DefaultStandstillWindow() {
            StandstillWindow = new CANopenObject(0x30E0, 0x01, _axisId);
            StandstillWindowTime = new CANopenObject(0x30E0, 0x02, _axisId);
            StandstillWindowTimeout = new CANopenObject(0x30E0, 0x03, _axisId);
        }

        private void DefaultHoldingBrake() {
            
        }

        private void DefaultActualValues() {
            VelocityActualValueAveraged = new CANopenObject(0x30D3, 0x01, _axisId);
        }

        private void DefaultTemperatures() {
            // Uses sub-indices 1 and 4 of 0x3201; no object is built for sub-indices 2 and 3.
            TemperaturePowerStage = new CANopenObject(0x3201, 0x01, _axisId);
            MaxTemperaturePowerStage = new CANopenObject(0x3201, 0x04, _axisId);
        }

        private void DefaultDigitalInputs() {
            // Polarity sits at 0x3141 sub-index 2, and the six input configurations use 0x3142
            // sub-indices 1–6, one sub-index per input number.
            DigInPropertiesPolarity = new CANopenObject(0x3141, 0x02, _axisId);
            ConfigurationOfDigitalInput1 = new CANopenObject(0x3142, 0x01, _axisId);
            ConfigurationOfDigitalInput2 = new CANopenObject(0x3142, 0x02, _axisId);
            ConfigurationOfDigitalInput3 = new CANopenObject(0x3142, 0x03, _axisId);
            ConfigurationOfDigitalInput4 = new CANopenObject(0x3142, 0x04, _axisId);
            ConfigurationOfDigitalInput5 = new CANopenObject(0x3142, 0x05, _axisId);
            ConfigurationOfDigitalInput6 = new CANopenObject(0x3142, 0x06, _axisId);
        }


        private void DefaultDigitalOutputs() {
            ConfigurationOfDigitalOutput1 = new CANopenObject(0x3151, 0x01, _axisId);
            ConfigurationOfDigitalOutput2 = new CANopenObject(0x3151, 0x02, _axisId);
            ConfigurationOfDigitalOutput3 = new CANopenObject(0x3151, 0x03, _axisId);
        }

        private void DefaultAnalogInputs() {
            // Each analog set value has two calibration points: 0x3170 pairs voltage with current
            // and 0x3171 pairs voltage with velocity. Sub-indices 1–2 hold the first point and 3–4
            // the second.
            AnalogCurrentSetValueFirstVoltage = new CANopenObject(0x3170, 0x01, _axisId);
            AnalogCurrentSetValueFirstCurrent = new CANopenObject(0x3170, 0x02, _axisId);
            AnalogCurrentSetValueSecondVoltage = new CANopenObject(0x3170, 0x03, _axisId);
            AnalogCurrentSetValueSecondCurrent = new CANopenObject(0x3170, 0x04, _axisId);
            AnalogVelocitySetValueFirstVoltage = new CANopenObject(0x3171, 0x01, _axisId);
            AnalogVelocitySetValueFirstVelocity = new CANopenObject(0x3171, 0x02, _axisId);
            AnalogVelocitySetValueSecondVoltage = new CANopenObject(0x3171, 0x03, _axisId);
            AnalogVelocitySetValueSecondVelocity = new CANopenObject(0x3171, 0x04, _axisId);
        }

        private void DefaultAnalogOutputs() {

        }
    }
}
