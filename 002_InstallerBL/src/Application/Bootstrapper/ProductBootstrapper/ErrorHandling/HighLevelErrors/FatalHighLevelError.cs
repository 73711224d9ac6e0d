/*
 * Reports a fatal installer error with resource texts and its own code. It always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class FatalHighLevelError : HighLevelError
    {
        public FatalHighLevelError()
        {
            ErrorCode = EHighLevelError.FatalHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgInstallerFatalError;

        protected override string Reason => Properties.Resources.ReasonInstallerFatalError;

        protected override string Advice => Properties.Resources.AdviceInstallerFatalError;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logging only: the base result is discarded and true is returned unconditionally.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
