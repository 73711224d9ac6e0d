/*
 * Refreshes the linked NumberOfPeriodsViewModel's integer range whenever this parameter changes.
 */
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AnalogIncrementalEncoder
{
    public class InterpolationBitsViewModel : ParameterEditViewModel
    {
        public ParameterEditViewModel NumberOfPeriodsViewModel { get; set; }

        public override void OnChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            base.OnChanged(sender, e);

            // Runs after the base handler has processed the change, so the dependent range is
            // computed from the new value; nothing happens when no periods view model is linked.
            NumberOfPeriodsViewModel?.UpdateIntRange();
        }
    }
}
