/*
 * Describes the high-level error raised when a previous installation is found. Its message, reason
 * and advice texts come from the resource file, and it always asks for the current action to be
 * canceled.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using InstallerBL.Properties;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class PreviousInstallationDetectedHighLevelError : HighLevelError
    {
        public PreviousInstallationDetectedHighLevelError()
        {
            ErrorCode = EHighLevelError.PreviousInstallationDetected;
        }


        protected override string Message => Resources.MsgPreviousInstallationDetected;

        protected override string Reason => Resources.ReasonPreviousInstallationDetected;

        protected override string Advice => Resources.AdvicePreviousInstallationDetected;

        /// <summary>
        /// Whatever the user answered, the base method's result is dropped and cancellation is
        /// requested.
        /// </summary>
        public override bool IsActionToBeCanceled(Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
