/*
 * Reports an install location path that is too long. Whether it cancels is set once through the
 * constructor flag.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class InstallLocationPathTooLongHighLevelError : HighLevelError
    {
        public InstallLocationPathTooLongHighLevelError(bool cancel)
        {
            // This overrides the base default of true. With false, the caller is told not to
            // cancel, whatever the user chose.
            Cancel = cancel;
            ErrorCode = EHighLevelError.InstallLocationPathTooLongHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgInstallLocationPathToLong;

        protected override string Reason => Properties.Resources.ReasonInstallLocationPathToLong;

        protected override string Advice => Properties.Resources.AdviceInstallLocationPathToLong;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            // Returns the stored flag. The userResponse argument only appears in the base log
            // line.
            return Cancel;
        }
    }
}
