/*
 * Fills object addresses for a second drive type with the same one-method-per-group layout as
 * DcsHpscDrive. Only the axis configuration, hall sensor, encoder 1, sensorless and digital input
 * and output groups assign anything. Those groups use the same indices and sub-indices as
 * DcsHpscDrive, so for the same axis both classes produce equal objects. Inherited members
 * belonging to the empty groups are never written here and keep the base class values.
 */
namespace CommonNetLib.CommunicationModel.Definitions {
    // Standard UAV ESC device
    public class DcsUavEscDrive : DcsDeviceDrive {
        /// <summary>
        /// Stored before Default runs, so each group maps with the requested axis; 0x3000-range
        /// objects shift by (axisId-1)*0x300 for axisId above 1.
        /// </summary>
        private readonly ushort _axisId;
        public CANopenObject ElectricalRotorAngleSensorlessPositionDetection { get; set; }
        public CANopenObject ElectricalRotorAngleReferenceSensor { get; set; }

        /// <summary>
        /// Axis 0 gives the same addresses as axis 1.
        /// </summary>
        public DcsUavEscDrive()
        {
            _axisId = 0;
            Default();
        }
        
        public DcsUavEscDrive(ushort axisId)
        {
            _axisId = axisId;
            Default();
        }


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

        /// <summary>
        /// Unlike DcsHpscDrive, no group in this class sets NodeId, the active controller type or
        /// the power-supply limits.
        /// </summary>
        private void DefaultCommunication() {
        }

        private void DefaultController() {
            
        }

        private void DefaultPowerSupply() {
            
        }

        private void DefaultAxisConfiguration() {
            SensorsConfiguration = new CANopenObject(0x3000, 0x01, _axisId);
            ControlStructure = new CANopenObject(0x3000, 0x02, _axisId);
            CommutationSensors = new CANopenObject(0x3000, 0x03, _axisId);
        }

        /// <summary>
        /// Motor data, gear, standstill window, actual values, temperatures and analog inputs are
        /// also left empty here, although DcsHpscDrive fills them.
        /// </summary>
        private void DefaultMotorData() {
        }

        private void DefaultGear() {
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
        
        /// <summary>
        /// Sets the two properties declared in this class; on axis 2, index 0x3242 becomes 0x3542.
        /// </summary>
        private void DefaultSensorless() {
            ElectricalRotorAngleSensorlessPositionDetection = new CANopenObject(0x3242, 0x01, _axisId);            
            ElectricalRotorAngleReferenceSensor = new CANopenObject(0x3242, 0x02, _axisId);
        }

        private void DefaultHoming() {
            
        }

        private void DefaultTuning() {
            
        }

        private void DefaultStandstillWindow() {
        }

        private void DefaultHoldingBrake() {
            
        }

        private void DefaultActualValues() {
        }

        private void DefaultTemperatures() {
        }

        private void DefaultDigitalInputs() {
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
        }

        private void DefaultAnalogOutputs() {

        }
    }
}
