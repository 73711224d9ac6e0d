/*
 * Reports a drive that is not available. Whether it cancels is fixed at construction through the
 * Cancel flag, not by the user's answer.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class DriveNotAvailableHighLevelError : HighLevelError
    {
        public DriveNotAvailableHighLevelError(bool cancel)
        {
            Cancel = cancel;
            ErrorCode = EHighLevelError.DriveNotAvailableHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgDriveNotAvailable;

        protected override string Reason => Properties.Resources.ReasonDriveNotAvailable;

        protected override string Advice => Properties.Resources.AdviceDriveNotAvailable;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // The Cancel value from the constructor decides the result. For example, new
            // DriveNotAvailableHighLevelError(false) never cancels, whatever the response.
            return Cancel;
        }
    }
}
