/*
 * Reports that system policy does not permit the installation. It uses resource texts and its own
 * code and leaves the base OK options in place.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class InstallationNotPermittedHighLevelError : HighLevelError
    {
        public InstallationNotPermittedHighLevelError()
        {
            ErrorCode = EHighLevelError.InstallationNotPermittedHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgInstallationIsNotPermittedBySystemPolicy;

        protected override string Reason => Properties.Resources.ReasonInstallationIsNotPermittedBySystemPolicy;

        protected override string Advice => Properties.Resources.AdviceInstallationIsNotPermittedBySystemPolicy;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call logs the response. This error then always requests cancellation.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
