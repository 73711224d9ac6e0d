/*
 * Reports a file that is not available with resource texts and its own code. The action is always
 * cancelled.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class FileNotAvailableHighLevelError : HighLevelError
    {
        public FileNotAvailableHighLevelError()
        {
            ErrorCode = EHighLevelError.FileNotAvailableHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgFileNotAvailable;

        protected override string Reason => Properties.Resources.ReasonFileNotAvailable;

        protected override string Advice => Properties.Resources.AdviceFileNotAvailable;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // This call writes the response to the log. The base return value plays no part in the
            // decision.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
