/*
 * Routes sensor 2 digital input and output queries to device-specific rules based on the device
 * name given at construction; only EPOS4 has rules, so any other device answers false.
 */
using CommonNetLib.DashboardFramework.Controls.Infos.DeviceInfos;

namespace CommonNetLib.DashboardFramework.Controls.Infos
{
    public class DigitalInputOutputSensorInfo
    {
        #region Device names

        public const string Epos4DeviceName = "EPOS4";

        #endregion

        private string DeviceName { get; set; }


        public DigitalInputOutputSensorInfo(string deviceName)
        {
            DeviceName = deviceName;
        }

        /// <summary>
        /// sensor2Type is cast unchecked to the EPOS4 enum; a value with no member falls through
        /// its switch to false.
        /// </summary>
        public bool IsDigitalInputUsedForSensor2(string digitalInputId, int sensor2Type, bool sensorWithIndex)
        {
            bool result = false;

            if (IsEpos4Device())
            {
                result = Epos4DigitalInputOutputSensorInfo.IsDigitalInputUsedForSensor2(digitalInputId, (Epos4DigitalInputOutputSensorInfo.ESensor2Functionality)sensor2Type, sensorWithIndex);
            }

            return result;
        }

        /// <summary>
        /// Upper-cases the name before comparing, so "epos4" or "Epos4" match; null or empty names
        /// give false.
        /// </summary>
        private bool IsEpos4Device()
        {
            bool result = false;
            if (!string.IsNullOrEmpty(DeviceName))
            {
                result = Epos4DeviceName == DeviceName.ToUpper();
            }

            return result;
        }

        public bool IsDigitalOutputUsedForSensor2(string digitalOutputId, int sensor2Type, bool sensorWithIndex)
        {
            bool result = false;

            if (IsEpos4Device())
            {
                result = Epos4DigitalInputOutputSensorInfo.IsDigitalOutputUsedForSensor2(digitalOutputId, (Epos4DigitalInputOutputSensorInfo.ESensor2Functionality)sensor2Type, sensorWithIndex);
            }

            return result;
        }
    }
}
