/*
 * Describes one drive axis as a set of CANopen objects, each addressed by an index, a subindex and
 * the axis id. Both constructors store the axis id first and then call Default, which builds every
 * object from that id. Calling Default again replaces all objects, so any object assigned through
 * a setter is lost.
 */
using CommonNetLib.CommunicationModel.Definitions;

namespace UavEscNetLib.CommunicationModel.Definitions
{
    public class DcsUavEscDrive : DcsDeviceDrive
    {
        /// <summary>
        /// Read-only after construction, so every object that Default builds targets the same axis;
        /// the parameterless constructor uses axis 0.
        /// </summary>
        private readonly ushort _axisId;

        public CANopenObject ElectricalRotorAngleSensorlessPositionDetection { get; set; }
        public CANopenObject ElectricalRotorAngleReferenceSensor { get; set; }

        public DcsUavEscDrive()
        {
            _axisId = 0;
            Default();
        }

        public DcsUavEscDrive(ushort axisId)
        {
            _axisId = axisId;
            // Must come after the assignment of _axisId, because Default reads it for each object.
            Default();
        }

        /// <summary>
        /// Generates a default configuration
        /// </summary>
        public void Default()
        {
            SensorsConfiguration = new CANopenObject(0x3000, 0x01, _axisId);

            ControlStructure = new CANopenObject(0x3000, 0x02, _axisId);

            CommutationSensors = new CANopenObject(0x3000, 0x03, _axisId);

            DigitalIncrementalEncoder1PulseNumber = new CANopenObject(0x3010, 0x01, _axisId);

            DigitalIncrementalEncoder1Type = new CANopenObject(0x3010, 0x02, _axisId);

            DigitalHallSensorType = new CANopenObject(0x301A, 0x01, _axisId);

            HallsensorPattern = new CANopenObject(0x301A, 0x02, _axisId);

            DigInPropertiesPolarity = new CANopenObject(0x3141, 0x02, _axisId);

            // Related settings share an index and differ by subindex: index 0x3142 with subindexes
            // 0x01 to 0x06 covers digital inputs 1 to 6.
            ConfigurationOfDigitalInput1 = new CANopenObject(0x3142, 0x01, _axisId);

            ConfigurationOfDigitalInput2 = new CANopenObject(0x3142, 0x02, _axisId);

            ConfigurationOfDigitalInput3 = new CANopenObject(0x3142, 0x03, _axisId);

            ConfigurationOfDigitalInput4 = new CANopenObject(0x3142, 0x04, _axisId);

            ConfigurationOfDigitalInput5 = new CANopenObject(0x3142, 0x05, _axisId);

            ConfigurationOfDigitalInput6 = new CANopenObject(0x3142, 0x06, _axisId);

            ConfigurationOfDigitalOutput1 = new CANopenObject(0x3151, 0x01, _axisId);

            ConfigurationOfDigitalOutput2 = new CANopenObject(0x3151, 0x02, _axisId);

            ConfigurationOfDigitalOutput3 = new CANopenObject(0x3151, 0x03, _axisId);

            // These two objects use properties declared in this class; the objects above it fill
            // base-class properties.
            ElectricalRotorAngleSensorlessPositionDetection = new CANopenObject(0x3242, 0x01, _axisId);

            ElectricalRotorAngleReferenceSensor = new CANopenObject(0x3242, 0x02, _axisId);
        }
    }
}
