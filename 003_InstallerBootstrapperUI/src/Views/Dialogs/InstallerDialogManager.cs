/*
 * Changes DialogManager only in how the user dialog is shown. The constructor passes every
 * argument to the base unchanged, and ShowUserDialog updates the dialog, shows the view, then
 * reads the answer from the view model.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Interfaces;
using InstallerBL.Views.Dialogs;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBootstrapperUI.Views.Dialogs
{
    public class InstallerDialogManager : DialogManager
    {
        public InstallerDialogManager(IErrorManager errorManager, IErrorManagerEvents errorManagerEvents, ApplicationDispatcher applicationDispatcher, IBootstrapperManager bootstrapperManager, string infoString, string name, LaunchAction action, string version, string bootstrapperShortName) : base(errorManager, errorManagerEvents, applicationDispatcher, bootstrapperManager, infoString, name, action, version, bootstrapperShortName)
        {
        }

        public override UserDialogResponse ShowUserDialog()
        {
            // The update runs before ShowDialog so that the view is prepared before it appears.
            UpdateUserDialog();
            
            UserDialogView.ShowDialog();
            return UserDialogViewModel.UserResponse;
        }

        
    }
}
