/*
 * Describes an error where a file target cannot be created. The caller supplies the options and
 * the hidden flag, and the error always cancels. Two private helpers can read a path from a
 * low-level Windows Installer error and write the path together with the reasons to the WiX log.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerNetLib.Logging;
using Environment = System.Environment;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class CanNotCreateFileTargetHighLevelError : HighLevelError
    {
        /// <summary>
        /// Only options and hidden are stored. The lowLevelError argument is not kept on the
        /// object.
        /// </summary>
        public CanNotCreateFileTargetHighLevelError(EOptions options, LowLevelErrors.LowLevelError lowLevelError, bool hidden)
        {
            Hidden = hidden;
            Options = options;
            ErrorCode = EHighLevelError.CanNotCreateFileTargetHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgCanNotCreateFileTarget;

        protected override string Reason => Properties.Resources.ReasonCanNotCreateFileTarget;

        protected override string Advice => Properties.Resources.AdviceCanNotCreateFileTarget;

        /// <summary>
        /// Returns the second data entry of an ErrorEventArgs carried by a
        /// WindowsInstallerResultLowLevelError. For example, Data of ["2", "C:\\x"] yields "C:\\x".
        /// A different error type, other event args, or fewer than two entries all yield an empty
        /// string.
        /// </summary>
        private string FindPath(LowLevelErrors.LowLevelError lowLevelError)
        {
            var path = string.Empty;
            if (lowLevelError is WindowsInstallerResultLowLevelError windowsInstallerError && windowsInstallerError.EventArgs is ErrorEventArgs eventArgs)
            {
                if (eventArgs.Data.Count >= 2)
                {
                    path = eventArgs.Data[1];
                }
            }
            return path;
        }

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return true;
        }

        /// <summary>
        /// Writes one Info line tagged with the bracketed class/method info. It quotes the given
        /// path and reason next to this error's own resource Reason.
        /// </summary>
        private void LogMessageStringContents(string methodName, string path, string reason)
        {
            var info = "[" + GetClassMethodInfo(methodName) + "]";
            var message = "Path = '" + path + "' reason = '" + reason + "' Resulting Reason = '" + Reason + "'";
            WixLogger.Info(info, message);
        }
    }
}
