namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    /// <summary>
    /// Warns that a reboot is required. Its text depends on whether the user is asked to restart
    /// now: with the flag, the user gets Yes or No, with No preselected. It never cancels the
    /// action.
    /// </summary>
    public class RebootRequiredHighLevelError : HighLevelError
    {
        public RebootRequiredHighLevelError(bool restartNowOrLater)
        {
            RestartNowOrLater = restartNowOrLater;
            ErrorLevel = EErrorLevel.Warning;
            // Without the flag, Options and DefaultOption stay at the base value OK, so only an
            // acknowledgement is offered.
            if (restartNowOrLater)
            {
                Options = EOptions.Yes | EOptions.No;
                DefaultOption = EOptions.No;
            }

            ErrorCode = EHighLevelError.RebootRequiredHighLevelError;

        }

        private bool RestartNowOrLater { get; }

        /// <summary>
        /// true selects the restart-needed text and false the reboot-will-be-needed text.
        /// </summary>
        protected override string Message => RestartNowOrLater ? Properties.Resources.RestartIsNeeded : Properties.Resources.MsgRebootWillBeNeeded;

        protected override string Reason => string.Empty;

        /// <summary>
        /// Because Reason is empty, the base dialog body is two newlines, then this advice and a
        /// newline. Without the flag, the body is whitespace only.
        /// </summary>
        protected override string Advice => RestartNowOrLater ? Properties.Resources.RestartNowQuestion : string.Empty;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return false;
        }
    }
}
