/*
 * Transmit-side variant of PdoMappableParameter that adds no members of its own.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter
{
    public class TxPdoMappableParameter : PdoMappableParameter
    {
    }
}
