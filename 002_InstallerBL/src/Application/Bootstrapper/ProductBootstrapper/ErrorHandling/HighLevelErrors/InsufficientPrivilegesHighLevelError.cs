/*
 * Reports insufficient privileges with resource texts and its own code. The action is always
 * cancelled, whatever the response.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class InsufficientPrivilegesHighLevelError : HighLevelError
    {
        public InsufficientPrivilegesHighLevelError()
        {
            ErrorCode = EHighLevelError.InsufficientPrivilegesHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgInsufficientPrivileges;

        protected override string Reason => Properties.Resources.ReasonInsufficientPrivileges;

        protected override string Advice => Properties.Resources.AdviceInsufficientPrivileges;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logging only; true is returned regardless of the response.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
