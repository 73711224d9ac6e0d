/*
 * Holds the regulation wizard's device infos by passing the axis proxy to the base wizard device
 * infos, adding nothing of its own.
 */
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData.Infos;
using CommonNetLib.ManagedProxy.Axis;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.PageData.Infos
{
    public class RegulationWizardDeviceInfos : WizardDeviceInfos
    {
        public RegulationWizardDeviceInfos(AxisProxy axis) 
            : base(axis)
        {
        }
    }
}
