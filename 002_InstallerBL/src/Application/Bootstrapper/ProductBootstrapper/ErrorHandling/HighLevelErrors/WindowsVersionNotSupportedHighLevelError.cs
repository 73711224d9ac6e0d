/*
 * Describes the unsupported-Windows-version error. The constructor sets ErrorCode to
 * WindowsVersionNotSupportedHighLevelError, and the Message, Reason and Advice texts come from the
 * matching Resources entries. The error always asks for the action to be canceled.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using InstallerBL.Properties;

    public class WindowsVersionNotSupportedHighLevelError : HighLevelError
    {
        public WindowsVersionNotSupportedHighLevelError()
        {
            ErrorCode = EHighLevelError.WindowsVersionNotSupportedHighLevelError;
        }

        protected override string Message
        {
            get
            {
                return Resources.MsgWindowsVersionNotSupported;
            }
        }

        protected override string Reason
        {
            get
            {
                return Resources.ReasonWindowsVersionNotSupported;
            }
        }

        protected override string Advice
        {
            get
            {
                return Resources.AdviceWindowsVersionNotSupported;
            }
        }

        public override bool IsActionToBeCanceled(Result userResponse)
        {
            // The base implementation still runs, but its return value is not used, and true is
            // returned for every user response.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
