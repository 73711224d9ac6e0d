/*
 * Reports an installation process that is already running for another user. It uses resource texts
 * and its own code and always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class InstallationProcessRunningForAnotherUserHighLevelError : HighLevelError
    {
        public InstallationProcessRunningForAnotherUserHighLevelError()
        {
            ErrorCode = EHighLevelError.InstallationProcessRunningForAnotherUserHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgInstallationProcessRunningForAnotherUser;

        protected override string Reason => Properties.Resources.ReasonInstallationProcessRunningForAnotherUser;

        protected override string Advice => Properties.Resources.AdviceInstallationProcessRunningForAnotherUser;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Kept for the log entry only; the base false result is not used.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
