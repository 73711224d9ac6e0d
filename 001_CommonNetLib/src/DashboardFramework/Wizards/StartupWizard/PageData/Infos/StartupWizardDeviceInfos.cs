/*
 * Startup-wizard device infos built on an axis proxy; both SSI absolute encoder queries are
 * virtual and by default report no result by returning false.
 */
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData.Infos;
using CommonNetLib.ManagedProxy.Axis;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos
{
    public class StartupWizardDeviceInfos : WizardDeviceInfos
    {
        public StartupWizardDeviceInfos(AxisProxy axis) : base(axis)
        {
        }

        /// <summary>
        /// Returns false with a revision number of zero unless a derived class overrides it.
        /// </summary>
        public virtual bool GetSsiAbsoluteEncoderRevision(out int revisionNumber)
        {
            revisionNumber = 0;
            return false;
        }
        public virtual bool HasSsiAbsoluteEncoderIndex(out bool index)
        {
            index = false;
            return false;
        }
    }
}
