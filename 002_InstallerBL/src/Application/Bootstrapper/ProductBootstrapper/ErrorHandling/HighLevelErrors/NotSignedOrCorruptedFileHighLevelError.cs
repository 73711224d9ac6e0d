/*
 * Reports a file that is not signed or is corrupted. It uses resource texts and its own code and
 * always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class NotSignedOrCorruptedFileHighLevelError : HighLevelError
    {
        public NotSignedOrCorruptedFileHighLevelError()
        {
            ErrorCode = EHighLevelError.NotSignedOrCorruptedFileHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgNotSignedOrCorruptedFile;

        protected override string Reason => Properties.Resources.ReasonNotSignedOrCorruptedFile;

        protected override string Advice => Properties.Resources.AdviceNotSignedOrCorruptedFile;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call is kept for its log line. The user's choice does not change the
            // outcome.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
