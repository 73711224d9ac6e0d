/*
 * Event data that carries one PdoMappableParameter, fixed at construction, to handlers of events
 * such as the tree view's MappableParameterChanged.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Events
{
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
    using System;

    public class MappableParameterEventArgs : EventArgs
    {
        public PdoMappableParameter Parameter {get; private set;}

        public MappableParameterEventArgs(PdoMappableParameter parameter)
        {
            this.Parameter = parameter;
        }
    }
}
