/*
 * Reports that the disk is out of space. The constructor flag, not the user, decides whether to
 * cancel.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class OutOfDiskSpaceHighLevelError : HighLevelError
    {
        public OutOfDiskSpaceHighLevelError(bool cancel)
        {
            // Overrides the base default of true. Passing false means the error never cancels.
            Cancel = cancel;
            ErrorCode = EHighLevelError.OutOfDiskSpaceHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgOutOfDiskSpace;

        protected override string Reason => Properties.Resources.ReasonOutOfDiskSpace;

        protected override string Advice => Properties.Resources.AdviceOutOfDiskSpace;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // Returns the constructor flag; userResponse only reaches the log.
            return Cancel;
        }
    }
}
