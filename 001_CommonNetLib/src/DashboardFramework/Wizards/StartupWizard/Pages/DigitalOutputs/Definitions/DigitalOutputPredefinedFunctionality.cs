/*
 * Lists digital output functionalities with fixed values; in decimal these are 0, 16, 17, 18, 24,
 * 25, 26 and None = 255.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Definitions
{
    /// <summary>
    /// Digital output predefined functionality.
    /// </summary>
    public enum DigitalOutputPredefinedFunctionality
    {
        SetBrakeGpio = 0,
        GeneralPurposeA = 0x10,
        GeneralPurposeB = 0x11,
        GeneralPurposeC = 0x12,
        HoldingBrake = 0x18,
        ReadyFault = 0x19,
        InternalHoldingBrake = 0x1A,
        None = 0xFF,
    }
}
