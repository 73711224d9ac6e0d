/*
 * Reports an out-of-memory condition with resource texts and its own code. It always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class OutOfMemoryHighLevelError : HighLevelError
    {
        public OutOfMemoryHighLevelError()
        {
            ErrorCode = EHighLevelError.OutOfMemoryHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgOutOfMemory;

        protected override string Reason => Properties.Resources.ReasonOutOfMemory;

        protected override string Advice => Properties.Resources.AdviceOutOfMemory;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logging only; the decision is always to cancel.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
