/*
 * Offers Retry or Cancel, with Cancel preselected, when the web server is not available. Its texts
 * come from the resources.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class WebServerNotAvailableHighLevelError : HighLevelError
    {
        public WebServerNotAvailableHighLevelError()
        {
            // Replaces the base OK/OK pair so the user can retry the request.
            Options = EOptions.Retry | EOptions.Cancel;
            DefaultOption = EOptions.Cancel;
            ErrorCode = EHighLevelError.WebServerNotAvailableHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgWebServerNotAvailable;

        protected override string Reason => Properties.Resources.ReasonWebServerNotAvailable;

        protected override string Advice => Properties.Resources.AdviceWebServerNotAvailable;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // The action is cancelled only when the response is Cancel. Retry and every other
            // result return false.
            return userResponse == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
        }
    }
}
