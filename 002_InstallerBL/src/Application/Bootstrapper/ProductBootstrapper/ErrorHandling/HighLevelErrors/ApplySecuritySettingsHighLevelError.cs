/*
 * Offers the user Retry or Cancel for a failure to apply security settings, preselects Cancel, and
 * takes its message, reason and advice from the resources.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class ApplySecuritySettingsHighLevelError : HighLevelError
    {
        public ApplySecuritySettingsHighLevelError()
        {
            // These two settings replace the base OK/OK pair, so a dialog built from Options shows
            // two choices instead of one.
            Options = EOptions.Retry | EOptions.Cancel;
            DefaultOption = EOptions.Cancel;
            ErrorCode = EHighLevelError.ApplySecuritySettingsHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgApplySecuritySettingsError;

        protected override string Reason => Properties.Resources.ReasonApplySecuritySettingsError;

        protected override string Advice => Properties.Resources.AdviceApplySecuritySettingsError;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // Only Cancel returns true. Retry or any other result returns false and does not
            // cancel the action.
            return userResponse == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
        }
    }
}
