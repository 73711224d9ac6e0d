/*
 * Supplies the resource texts and error code for an already-installed product and leaves Options,
 * DefaultOption and ErrorLevel at the base defaults (OK, OK, Error).
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class AlreadyInstalledProductHighLevelError : HighLevelError
    {
        public AlreadyInstalledProductHighLevelError()
        {
            ErrorCode = EHighLevelError.AlreadyInstalledProductHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgAlreadyInstalledProduct;

        protected override string Reason => Properties.Resources.ReasonAlreadyInstalledProduct;

        protected override string Advice => Properties.Resources.AdviceAlreadyInstalledProduct;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call is made only for its log entry, and its false result is dropped; this
            // error asks for cancellation whatever the user answered.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
