/*
 * Reports that the installer is already running, with resource texts and its own code. It always
 * cancels the action.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class InstallerAlreadyRunningHighLevelError : HighLevelError
    {
        public InstallerAlreadyRunningHighLevelError()
        {
            ErrorCode = EHighLevelError.InstallerAlreadyRunningHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgInstallerAlreadyRunning;

        protected override string Reason => Properties.Resources.ReasonInstallerAlreadyRunning;

        protected override string Advice => Properties.Resources.AdviceInstallerAlreadyRunning;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Only logs the response; the base result is discarded.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
