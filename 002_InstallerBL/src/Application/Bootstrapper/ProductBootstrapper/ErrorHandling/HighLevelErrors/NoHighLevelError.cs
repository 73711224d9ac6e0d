/*
 * Stands for "no error" at Information level with empty texts. It does not override
 * IsActionToBeCanceled, so the base version logs the response and returns false.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class NoHighLevelError : HighLevelError
    {
        public NoHighLevelError()
        {
            ErrorLevel = EErrorLevel.Information;
            ErrorCode = EHighLevelError.NoHighLevelError;
        }

        protected override string Message => string.Empty;

        protected override string Reason => string.Empty;

        protected override string Advice => string.Empty;
    }
}
