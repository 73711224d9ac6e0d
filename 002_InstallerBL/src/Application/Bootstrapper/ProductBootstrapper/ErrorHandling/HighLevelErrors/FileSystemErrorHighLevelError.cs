/*
 * Reports a file system error. Cancellation depends only on the flag passed at construction.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class FileSystemErrorHighLevelError : HighLevelError
    {
        public FileSystemErrorHighLevelError(bool cancel)
        {
            // This assignment replaces the base default of true. Passing false makes
            // IsActionToBeCanceled return false for every response.
            Cancel = cancel;
            ErrorCode = EHighLevelError.FileSystemErrorHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgFileSystemError;

        protected override string Reason => Properties.Resources.ReasonFileSystemError;

        protected override string Advice => Properties.Resources.AdviceFileSystemError;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // The user's response is only logged and does not affect the result.
            return Cancel;
        }
    }
}
