/*
 * Describes the high-level error for an invalid language selection. Its message, reason and advice
 * texts come from the resource file, and the caller decides at construction time whether the
 * action it reports gets canceled.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using InstallerBL.Properties;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class InvalidLanguageSelectionHighLevelError : HighLevelError
    {
        public InvalidLanguageSelectionHighLevelError(bool cancel)
        {
            Cancel = cancel;
            ErrorCode = EHighLevelError.InvalidLanguageSelectionHighLevelError;
        }

       
        protected override string Message => Resources.MsgInvalidLanguageSelection;

         protected override string Reason => Resources.ReasonInvalidLanguageSelection;

       protected override string Advice => Resources.AdviceInvalidLanguageSelection;

        /// <summary>
        /// The base method still runs, but its return value is discarded. The answer is always the
        /// cancel flag given to the constructor, whatever the user responded.
        /// </summary>
        public override bool IsActionToBeCanceled(Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return Cancel;
        }
    }
}
