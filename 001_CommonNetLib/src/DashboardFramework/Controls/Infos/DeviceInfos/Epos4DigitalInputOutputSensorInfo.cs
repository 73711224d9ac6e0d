/*
 * Decides for an EPOS4 device whether a given digital input or output id is occupied by the
 * selected sensor 2 type. The two dispatch methods switch on ESensor2Functionality and call a
 * per-encoder check. Every input check comes down to IsHighSpeedDigitalInput and every output
 * check to a comparison with "HsDigOUT1", so neither the encoder type nor the encoderWithIndex
 * flag changes the answer.
 */
namespace CommonNetLib.DashboardFramework.Controls.Infos.DeviceInfos
{
    public static class Epos4DigitalInputOutputSensorInfo
    {
        /// <summary>
        /// Values match the numeric sensor 2 type that DigitalInputOutputSensorInfo receives as an
        /// int and casts to this enum.
        /// </summary>
        public enum ESensor2Functionality
        {
            DigitalIncrementalEncoder = 1,
            AnalogIncrementalEncoder = 2,
            SsiAbsoluteEncoder = 3
        }

        /// <summary>
        /// A sensorType outside the three enum members, such as 0 cast from an int, matches no case
        /// and returns false.
        /// </summary>
        public static bool IsDigitalInputUsedForSensor2(string digitalInputId, ESensor2Functionality sensorType, bool encoderWithIndex)
        {
            bool result = false;

            switch (sensorType)
            {
                case ESensor2Functionality.DigitalIncrementalEncoder:
                    result = IsDigitalIncrementalEncoderUsingDigitalInput(digitalInputId, encoderWithIndex);
                    break;
                case ESensor2Functionality.AnalogIncrementalEncoder:
                    result = IsAnalogIncrementalEncoderUsingDigitalInput(digitalInputId, encoderWithIndex);
                    break;
                case ESensor2Functionality.SsiAbsoluteEncoder:
                    result = IsSsiAbsoluteEncoderUsingDigitalInput(digitalInputId);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Result depends only on digitalInputId; e.g. "HsDigIN3" gives true and "DigIN1" gives
        /// false whatever encoderWithIndex is.
        /// </summary>
        public static bool IsDigitalIncrementalEncoderUsingDigitalInput(string digitalInputId, bool encoderWithIndex)
        {
            return IsHighSpeedDigitalInput(digitalInputId);
        }

        public static bool IsAnalogIncrementalEncoderUsingDigitalInput(string digitalInputId, bool encoderWithIndex)
        {
            return IsHighSpeedDigitalInput(digitalInputId);
        }

        public static bool IsSsiAbsoluteEncoderUsingDigitalInput(string digitalInputId)
        {
            return IsHighSpeedDigitalInput(digitalInputId);
        }

        /// <summary>
        /// Same dispatch as for inputs; unknown sensor types also yield false.
        /// </summary>
        public static bool IsDigitalOutputUsedForSensor2(string digitalOutputId, ESensor2Functionality sensorType, bool encoderWithIndex)
        {
            bool result = false;

            switch (sensorType)
            {
                case ESensor2Functionality.DigitalIncrementalEncoder:
                    result = IsDigitalIncrementalEncoderUsingDigitalOutput(digitalOutputId, encoderWithIndex);
                    break;
                case ESensor2Functionality.AnalogIncrementalEncoder:
                    result = IsAnalogIncrementalEncoderUsingDigitalOutput(digitalOutputId, encoderWithIndex);
                    break;
                case ESensor2Functionality.SsiAbsoluteEncoder:
                    result = IsSsiAbsoluteEncoderUsingDigitalOutput(digitalOutputId);
                    break;
            }

            return result;
        }

        public static bool IsDigitalIncrementalEncoderUsingDigitalOutput(string digitalOutputId, bool encoderWithIndex)
        {
            // Ordinal, case-sensitive string equality, so "hsdigout1" or null yields false.
            return digitalOutputId == "HsDigOUT1";
        }

        public static bool IsAnalogIncrementalEncoderUsingDigitalOutput(string digitalOutputId, bool encoderWithIndex)
        {
            return digitalOutputId == "HsDigOUT1";
        }

        public static bool IsSsiAbsoluteEncoderUsingDigitalOutput(string digitalOutputId)
        {
            return digitalOutputId == "HsDigOUT1";
        }

        /// <summary>
        /// Accepts exactly the four ids "HsDigIN1" to "HsDigIN4"; any other value, including null,
        /// is false.
        /// </summary>
        private static bool IsHighSpeedDigitalInput(string digitalInputId)
        {
            return digitalInputId == "HsDigIN1"
                || digitalInputId == "HsDigIN2"
                || digitalInputId == "HsDigIN3"
                || digitalInputId == "HsDigIN4";
        }
    }
}
