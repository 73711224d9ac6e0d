/*
 * Reports that the product cannot be uninstalled. It uses resource texts and its own code and
 * always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class ProductCanNotBeUninstalledHighLevelError : HighLevelError
    {
        public ProductCanNotBeUninstalledHighLevelError()
        {
            ErrorCode = EHighLevelError.ProductCanNotBeUninstalledHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgProductCanNotBeUninstalled;

        protected override string Reason => Properties.Resources.ReasonProductCanNotBeUninstalled;

        protected override string Advice => Properties.Resources.AdviceProductCanNotBeUninstalled;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call writes the response to the log. Its false result is not used.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
