/*
 * Reports an error accessing the Windows registry. It uses resource texts and its own code and
 * always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class WindowsRegistryAccessHighLevelError : HighLevelError
    {
        public WindowsRegistryAccessHighLevelError()
        {
            ErrorCode = EHighLevelError.WindowsRegistryAccessHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgWindowsRegistryAccessError;

        protected override string Reason => Properties.Resources.ReasonWindowsRegistryAccessError;

        protected override string Advice => Properties.Resources.AdviceWindowsRegistryAccessError;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call logs the response. This override then returns true whatever was
            // chosen.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
