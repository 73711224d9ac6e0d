/*
 * Reports a file that is in use. The user gets Retry or Cancel, with Cancel preselected. The
 * dialog text is built from the resource reason, the applications listed in an optional
 * PackageProcessConflict, any detail information, and the advice. Cancellation happens only when
 * the user picks Cancel.
 */
using System.IO;
using System.Text;
using Environment = System.Environment;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class FileInUseHighLevelError : HighLevelError
    {
        public FileInUseHighLevelError()
        {
            Options = EOptions.Retry | EOptions.Cancel;
            DefaultOption = EOptions.Cancel;
            ErrorCode = EHighLevelError.FileInUseHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgFileInUse;

        protected override string Reason => Properties.Resources.ReasonFileInUse;

        protected override string Advice => Properties.Resources.AdviceFileInUse;

        /// <summary>
        /// May stay null. FindReason and FindMessage check for null before they use it.
        /// </summary>
        public Helpers.PackageProcessConflict PackageProcessConflict { get; set; }

        /// <summary>
        /// Retry or any other non-Cancel result returns false, so the action is not cancelled.
        /// </summary>
        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return userResponse == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
        }

        /// <summary>
        /// Follows the same layout as the base method, with two differences: the text starts with
        /// two newlines, and the reason includes the conflicting applications.
        /// </summary>
        public override string FindHighLevelErrorMessageString()
        {
            var result = new StringBuilder();

            var reason = FindReason();

            // Unlike the base version, the reason is put after two leading newlines.
            result.Append(Environment.NewLine + Environment.NewLine + reason);

            if (!string.IsNullOrWhiteSpace(DetailInformation))
            {
                result.Append(" " + DetailInformation + ".");
            }

            result.Append(Environment.NewLine + Environment.NewLine + Advice + Environment.NewLine);

            return result.ToString();

        }

        private string FindMessage()
        {
            var result = new StringBuilder();

            result.Append(Message ?? "");

            // For a FilePath of C:\\App\\lib.dll, Path.GetFileName gives lib.dll, so the text
            // becomes "<Message>: lib.dll".
            var fileName = PackageProcessConflict?.FilePath;

            if (!string.IsNullOrEmpty(fileName))
            {
                var filenameOnly = Path.GetFileName(fileName);
                result.Append(": " + filenameOnly);
            }

            return result.ToString();

        }

        private string FindReason()
        {

            var result = new StringBuilder();

            result.Append(Reason ?? "");

            // A null conflict counts as zero, so no application line is added.
            var count = PackageProcessConflict?.GetApplicationCount() ?? 0;

            if (PackageProcessConflict != null && count > 0)
            {
                // For example, a Reason of R and one application gives R, then a newline, then the
                // GetApplications text in single quotes.
                result.Append(Environment.NewLine + "'" + PackageProcessConflict.GetApplications() + "'");
            }

            return result.ToString();

        }

    }
}
