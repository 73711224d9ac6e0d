/*
 * Reports that a higher version is already installed. It uses resource texts and its own code and
 * always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class HigherVersionAlreadyInstalledHighLevelError : HighLevelError
    {
        public HigherVersionAlreadyInstalledHighLevelError()
        {
            ErrorCode = EHighLevelError.HigherVersionAlreadyInstalledHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgHigherVersionAlreadyInstalled;

        protected override string Reason => Properties.Resources.ReasonHigherVersionAlreadyInstalled;

        protected override string Advice => Properties.Resources.AdviceHigherVersionAlreadyInstalled;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logging only; the returned value does not depend on the user's answer.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
