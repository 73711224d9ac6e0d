/*
 * Holds the CiA 402 drive-profile object addresses for one axis, each built with the given axisId.
 * Every index here lies in 0x6000–0x67FF, so for axisId above 1 each address moves by the same
 * (axisId-1)*0x800 while sub-indices stay unchanged. Axis 0 and axis 1 produce identical
 * addresses. The constructor is the only writer, so an instance stays bound to one axis, and
 * another axis needs a new instance.
 */
namespace CommonNetLib.CommunicationModel.Definitions {
    public class DcsCanOpenDrive
    {
        public readonly CANopenObject AbortConnectionOptionCode;
        public readonly CANopenObject ControlWord;
        public readonly CANopenObject StatusWord;
        public readonly CANopenObject QuickStopOptionCode;

        public readonly CANopenObject ShutdownOptionCode;
        public readonly CANopenObject DisableOperationOptionCode;
        public readonly CANopenObject HaltOptionCode;
        public readonly CANopenObject FaultReactionOptionCode;

        /// <summary>
        /// The mode and its display sit at neighbouring indices 0x6060 and 0x6061 with sub-index 0,
        /// so Equals tells them apart by index alone.
        /// </summary>
        public readonly CANopenObject ModesOfOperation;
        public readonly CANopenObject ModesOfOperationDisplay;

        public readonly CANopenObject PositionDemandValue;
        public readonly CANopenObject PositionActualValue;
        public readonly CANopenObject VelocityDemandValue;
        public readonly CANopenObject VelocityActualValue;
        public readonly CANopenObject CurrentActualValue;
        public readonly CANopenObject TargetPosition;
        public readonly CANopenObject TargetVelocity;
        public readonly CANopenObject TargetTorque;

        public readonly CANopenObject ProfileVelocity;
        public readonly CANopenObject ProfileAcceleration;
        public readonly CANopenObject ProfileDeceleration;
        public readonly CANopenObject ProfileType;

        public readonly CANopenObject HomingMethod;
        public readonly CANopenObject HomingSpeedSwitch;
        public readonly CANopenObject HomingSpeedZero;
        public readonly CANopenObject HomingAcceleration;

        public readonly CANopenObject PositionOffset;
        public readonly CANopenObject VelocityOffset;
        public readonly CANopenObject MaxProfileVelocity;
        /// <summary>
        /// Declared among the limits, but assigned at 0x6065 between the position values, because
        /// the constructor follows index order.
        /// </summary>
        public readonly CANopenObject MaxFollowingError;
        public readonly CANopenObject QuickStopDeceleration;

        public readonly CANopenObject DigitalInputs;
        public readonly CANopenObject DigitalOutputs;
        public readonly CANopenObject PhysicalOutputs;

        public readonly CANopenObject MaxAcceleration;
        /// <summary>
        /// Sub-index 0 of 0x607D. MinPositionLimit and MaxPositionLimit are sub-indices 1 and 2 of
        /// the same index, so the three are distinct objects sharing one index.
        /// </summary>
        public readonly CANopenObject SoftwarePositionLimit;
        public readonly CANopenObject MinPositionLimit;
        public readonly CANopenObject MaxPositionLimit;

        public readonly CANopenObject MotorType;
        public readonly CANopenObject MaxMotorSpeed;
        public readonly CANopenObject TorqueOffset;
        public readonly CANopenObject TouchProbeFunction;

        public readonly CANopenObject RatedTorque;
        public readonly CANopenObject TorqueActualValue;

        public readonly CANopenObject SIUnitVelocity;
        public readonly CANopenObject SIUnitPosition;
        public readonly CANopenObject SIUnitAcceleration;

        public readonly CANopenObject SupportedDriveModes;

        /// <summary>
        /// All six are entries of index 0x60E5, using sub-indices 1–3 for the plain values and
        /// 9–0x0B for the averaged ones, with nothing between 3 and 9.
        /// </summary>
        public readonly CANopenObject VelocityActualValueSensor1;
        public readonly CANopenObject VelocityActualValueSensor2;
        public readonly CANopenObject VelocityActualValueSensor3;
        public readonly CANopenObject VelocityActualValueAveragedSensor1;
        public readonly CANopenObject VelocityActualValueAveragedSensor2;
        public readonly CANopenObject VelocityActualValueAveragedSensor3;

        public readonly CANopenObject PositionWindow;
        public readonly CANopenObject PositionWindowTime;

        /// <summary>
        /// Assignments run in ascending index order rather than declaration order; each call is
        /// independent, so the order has no effect. For axisId 2, ControlWord 0x6040 becomes 0x6840
        /// and StatusWord becomes 0x6841. For axisId 4 the offset is 3*0x800 = 0x1800, giving
        /// 0x7840 and 0x7841. From axisId 33 the first construction already throws
        /// OverflowException, so no instance is produced.
        /// </summary>
        public DcsCanOpenDrive(ushort axisId) {
            AbortConnectionOptionCode = new CANopenObject(0x6007, 0x00, axisId);
            ControlWord = new CANopenObject(0x6040, 0x00, axisId);
            StatusWord = new CANopenObject(0x6041, 0x00, axisId);
            QuickStopOptionCode = new CANopenObject(0x605A, 0x00, axisId);

            ShutdownOptionCode = new CANopenObject(0x605B, 0x00, axisId);
            DisableOperationOptionCode = new CANopenObject(0x605C, 0x00, axisId);
            HaltOptionCode = new CANopenObject(0x605D, 0x00, axisId);
            FaultReactionOptionCode = new CANopenObject(0x605E, 0x00, axisId);

            ModesOfOperation = new CANopenObject(0x6060, 0x00, axisId);
            ModesOfOperationDisplay = new CANopenObject(0x6061, 0x00, axisId);

            PositionDemandValue = new CANopenObject(0x6062, 0x00, axisId);
            PositionActualValue = new CANopenObject(0x6064, 0x00, axisId);
            MaxFollowingError = new CANopenObject(0x6065, 0x00, axisId);
            PositionWindow = new CANopenObject(0x6067, 0x00, axisId);
            PositionWindowTime = new CANopenObject(0x6068, 0x00, axisId);
            VelocityDemandValue = new CANopenObject(0x606B, 0x00, axisId);
            VelocityActualValue = new CANopenObject(0x606C, 0x00, axisId);
            TargetTorque = new CANopenObject(0x6071, 0x00, axisId);
            RatedTorque = new CANopenObject(0x6076, 0x00, axisId);
            TorqueActualValue = new CANopenObject(0x6077, 0x00, axisId);
            CurrentActualValue = new CANopenObject(0x6078, 0x00, axisId);
            TargetPosition = new CANopenObject(0x607A, 0x00, axisId);

            SoftwarePositionLimit = new CANopenObject(0x607D, 0x00, axisId);
            MinPositionLimit = new CANopenObject(0x607D, 0x01, axisId);
            MaxPositionLimit = new CANopenObject(0x607D, 0x02, axisId);
            MaxProfileVelocity = new CANopenObject(0x607F, 0x00, axisId);
            MaxMotorSpeed = new CANopenObject(0x6080, 0x00, axisId);
            ProfileVelocity = new CANopenObject(0x6081, 0x00, axisId);
            ProfileAcceleration = new CANopenObject(0x6083, 0x00, axisId);
            ProfileDeceleration = new CANopenObject(0x6084, 0x00, axisId);
            QuickStopDeceleration = new CANopenObject(0x6085, 0x00, axisId);
            ProfileType = new CANopenObject(0x6086, 0x00, axisId);

            HomingMethod = new CANopenObject(0x6098, 0x00, axisId);
            // Both homing speeds sit in index 0x6099 at sub-indices 1 and 2, and after mapping
            // they still share one index.
            HomingSpeedSwitch = new CANopenObject(0x6099, 0x01, axisId);
            HomingSpeedZero = new CANopenObject(0x6099, 0x02, axisId);
            HomingAcceleration = new CANopenObject(0x609A, 0x00, axisId);

            SIUnitPosition = new CANopenObject(0x60A8, 0x00, axisId);
            SIUnitVelocity = new CANopenObject(0x60A9, 0x00, axisId);
            SIUnitAcceleration = new CANopenObject(0x60AA, 0x00, axisId);
            PositionOffset = new CANopenObject(0x60B0, 0x00, axisId);
            VelocityOffset = new CANopenObject(0x60B1, 0x00, axisId);
            TorqueOffset = new CANopenObject(0x60B2, 0x00, axisId);
            TouchProbeFunction = new CANopenObject(0x60B8, 0x00, axisId);
            MaxAcceleration = new CANopenObject(0x60C5, 0x00, axisId);

            // On axis 2 all six become index 0x68E5 with their sub-indices unchanged.
            VelocityActualValueSensor1 = new CANopenObject(0x60E5, 0x01, axisId);
            VelocityActualValueSensor2 = new CANopenObject(0x60E5, 0x02, axisId);
            VelocityActualValueSensor3 = new CANopenObject(0x60E5, 0x03, axisId);
            VelocityActualValueAveragedSensor1 = new CANopenObject(0x60E5, 0x09, axisId);
            VelocityActualValueAveragedSensor2 = new CANopenObject(0x60E5, 0x0a, axisId);
            VelocityActualValueAveragedSensor3 = new CANopenObject(0x60E5, 0x0b, axisId);

            DigitalInputs = new CANopenObject(0x60FD, 0x00, axisId);
            DigitalOutputs = new CANopenObject(0x60FE, 0x00, axisId);
            // DigitalOutputs and PhysicalOutputs share index 0x60FE at sub-indices 0 and 1.
            PhysicalOutputs = new CANopenObject(0x60FE, 0x01, axisId);
            TargetVelocity = new CANopenObject(0x60FF, 0x00, axisId);
            // 0x6402 and 0x6502 lie near the top of the shifted range but still below 0x67FF, so
            // they move with the axis too: axis 2 gives 0x6C02 and 0x6D02.
            MotorType = new CANopenObject(0x6402, 0x00, axisId);
            SupportedDriveModes = new CANopenObject(0x6502, 0x00, axisId);
        }
    }
}
