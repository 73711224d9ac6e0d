/*
 * Default wizard device info: keeps the axis proxy for derived types and starts with an empty
 * device name that only subclasses can set.
 */
using System;

using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.ManagedProxy.Axis;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData.Infos
{
    public class WizardDeviceInfos : IWizardDeviceInfos
    {
        public WizardDeviceInfos(AxisProxy axis)
        {
            DeviceName = String.Empty;
            Axis = axis;
        }

        public string DeviceName { get; protected set; }

        protected AxisProxy Axis { get; }
    }
}
