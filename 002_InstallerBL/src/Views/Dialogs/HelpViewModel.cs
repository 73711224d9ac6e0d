using System;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Views.Dialogs
{
    /// <summary>
    /// View model of the help window (/help, /?); the text itself is static in the view.
    /// </summary>
    public class HelpViewModel : BaseViewModel
    {
        public HelpViewModel(IErrorManagerEvents errorManagerEvents) : base(errorManagerEvents)
        {
        }

        /// <summary>
        /// Asks the view to close; closing the window ends the help run.
        /// </summary>
        public event EventHandler CloseRequested;

        public void Show() => WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "help shown");

        public void Hide() => WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "help hidden");

        private string GetClassMethodInfo(string methodName) => ReflectHelper.GetClassMethodInfo(GetType(), methodName);
    }
}
