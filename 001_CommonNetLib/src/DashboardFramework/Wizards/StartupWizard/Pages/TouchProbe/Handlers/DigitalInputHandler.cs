/*
 * Decides whether any digital input is set to the touch-probe functionality. The mapping
 * definition gives the numeric value for TouchProbe, and each digital input's
 * functionality-selection parameter is read and compared with it. MappingDefinition must be
 * assigned before IsOkAsTouchProbeSource is called.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Handlers
{
  public class DigitalInputHandler
  {
    public DigitalInputHandler(InputsOutputsProxy inputsOutputsProxy)
    {
      InputsOutputsProxy = inputsOutputsProxy;
    }

    private InputsOutputsProxy InputsOutputsProxy { get; set; }
    public IOMappingDefinition MappingDefinition { get; set; }

    /// <summary>
    /// Returns true if at least one input matches. The loop never stops early, so the remaining
    /// inputs are still read after a match.
    /// </summary>
    public bool IsOkAsTouchProbeSource()
    {
      bool isApplicable = false;
      long functionalityValue = MappingDefinition.GetTypeValue(IOFunctionalityType.TouchProbe);
      foreach (DigitalInputProxy input in InputsOutputsProxy.DigitalInputItems)
      {
        if (FunctionalityValue(input) == functionalityValue)
        {
          isApplicable = true;
        }
      }

      return isApplicable;
    }

    /// <summary>
    /// Yields 0 when the input is null, has no selection parameter, or the read fails. Such an
    /// input therefore counts as a match only if the touch-probe value itself is 0.
    /// </summary>
    private long FunctionalityValue(DigitalInputProxy input)
    {
      long functionality = 0;
      if (input != null)
      {
        string errorMessage = string.Empty;
        long tmpFunctionality = 0;
        if ((input.FunctionalitySelectionParameter != null) &&
            (input.FunctionalitySelectionParameter.GetValue(ref tmpFunctionality, ref errorMessage)))
        {
          functionality = tmpFunctionality;
        }
      }
      return functionality;
    }
  }
}
