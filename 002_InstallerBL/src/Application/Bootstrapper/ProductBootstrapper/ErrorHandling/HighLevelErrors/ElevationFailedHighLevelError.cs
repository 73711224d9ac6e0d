/*
 * Reports a failed elevation with resource texts and its own code. It always cancels, whatever the
 * user answered.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class ElevationFailedHighLevelError : HighLevelError
    {
        public ElevationFailedHighLevelError()
        {
            ErrorCode = EHighLevelError.ElevationFailedHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgElevationFailed;

        protected override string Reason => Properties.Resources.ReasonElevationFailed;

        protected override string Advice => Properties.Resources.AdviceElevationFailed;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call only logs the response. Its false result is ignored here.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
