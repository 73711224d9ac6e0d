/*
 * Reports missing prerequisites with resource texts and its own code. It always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class MissingPrerequisitesHighLevelError : HighLevelError
    {
        public MissingPrerequisitesHighLevelError()
        {
            ErrorCode = EHighLevelError.MissingPrerequisitesHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgMissingPrerequisites;

        protected override string Reason => Properties.Resources.ReasonMissingPrerequisites;

        protected override string Advice => Properties.Resources.AdviceMissingPrerequisites;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logs the response; the base false value is discarded.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
