/*
 * Offers Retry or Cancel when there is no internet connection, with Cancel preselected. It uses
 * resource texts and its own code.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class NoInternetConnectionHighLevelError : HighLevelError
    {
        public NoInternetConnectionHighLevelError()
        {
            // Replaces the base OK choice with a Retry/Cancel pair; Cancel is the default.
            Options = EOptions.Retry | EOptions.Cancel;
            DefaultOption = EOptions.Cancel;
            ErrorCode = EHighLevelError.NoInternetConnectionHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgNoInternetConnection;

        protected override string Reason => Properties.Resources.ReasonNoInternetConnection;

        protected override string Advice => Properties.Resources.AdviceNoInternetConnection;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // Only an explicit Cancel cancels. Retry, or any other result, returns false.
            return userResponse == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
        }
    }
}
