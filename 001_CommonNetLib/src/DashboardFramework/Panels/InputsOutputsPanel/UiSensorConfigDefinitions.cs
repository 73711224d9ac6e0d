namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    /// <summary>
    /// Values of the SSensorConfigBits_Sensor2Type struct variable (the digital output rows test
    /// the same values as 1 and 2).
    /// </summary>
    public static class UiSensorConfigDefinitions
    {
        public enum EUiSensor2Type
        {
            None = 0,
            DigitalIncrementalEncoder2 = 1,
            AnalogIncrementalEncoder = 2
        }
    }
}
