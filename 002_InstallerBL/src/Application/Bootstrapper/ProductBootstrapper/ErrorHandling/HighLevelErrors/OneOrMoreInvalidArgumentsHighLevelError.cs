/*
 * Reports one or more invalid arguments with resource texts and its own code. It always cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class OneOrMoreInvalidArgumentsHighLevelError : HighLevelError
    {
        public OneOrMoreInvalidArgumentsHighLevelError()
        {
            ErrorCode = EHighLevelError.OneOrMoreInvalidArgumentsHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgOneOrMoreInvalidArguments;

        protected override string Reason => Properties.Resources.ReasonOneOrMoreInvalidArguments;

        protected override string Advice => Properties.Resources.AdviceOneOrMoreInvalidArguments;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            // Logs the response through the base class, then ignores the base result.
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
