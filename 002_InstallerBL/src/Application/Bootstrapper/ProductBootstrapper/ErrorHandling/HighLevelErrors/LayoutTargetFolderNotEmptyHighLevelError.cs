/*
 * Reports a layout target folder that is not empty. It uses resource texts and its own code and
 * always requests cancellation.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class LayoutTargetFolderNotEmptyHighLevelError : HighLevelError
    {
        public LayoutTargetFolderNotEmptyHighLevelError()
        {
            ErrorCode = EHighLevelError.LayoutTargetFolderNotEmptyHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgLayoutTargetFolderNotEmpty;

        protected override string Reason => Properties.Resources.ReasonLayoutTargetFolderNotEmpty;

        protected override string Advice => Properties.Resources.AdviceLayoutTargetFolderNotEmpty;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // The base call only logs the response; it does not affect the result.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
