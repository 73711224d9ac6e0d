/*
 * Reports that Windows is not activated, with resource texts and its own code. It always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class WindowsNotActivatedHighLevelError : HighLevelError
    {
        public WindowsNotActivatedHighLevelError()
        {
            ErrorCode = EHighLevelError.WindowsNotActivatedHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgWindowsNotActivated;

        protected override string Reason => Properties.Resources.ReasonWindowsNotActivated;

        protected override string Advice => Properties.Resources.AdviceWindowsNotActivated;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logging only; the base result is ignored.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
