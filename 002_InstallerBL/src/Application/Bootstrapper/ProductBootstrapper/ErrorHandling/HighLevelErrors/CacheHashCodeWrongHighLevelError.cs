/*
 * Reports a wrong cache hash code. The caller decides which options are shown and whether the
 * error is hidden, and the error always asks for cancellation.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class CacheHashCodeWrongHighLevelError : HighLevelError
    {
        /// <summary>
        /// Only Options is taken from the caller. DefaultOption stays at the base value OK even
        /// when the options passed do not include OK.
        /// </summary>
        public CacheHashCodeWrongHighLevelError(EOptions options, bool hidden)
        {
            Hidden = hidden;
            Options = options;
            ErrorCode = EHighLevelError.CacheHashCodeWrongHighLevelError;
        }

        protected override string Message => Properties.Resources.MsgCacheHashCodeWrong;

        protected override string Reason => Properties.Resources.ReasonCacheHashCodeWrong;

        protected override string Advice => Properties.Resources.AdviceCacheHashCodeWrong;

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
