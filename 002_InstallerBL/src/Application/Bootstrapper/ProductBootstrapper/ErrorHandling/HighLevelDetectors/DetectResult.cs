using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Contains a <see cref="LowLevelError"/> with added <see cref="HighLevelError"/>.
    /// This combined error is used to interact with UI.
    /// </summary>
    public class DetectResult
    {
        /// <summary>
        /// Pairs the raw error with its UI interpretation; both references are stored exactly as
        /// passed in.
        /// </summary>
        public DetectResult(LowLevelError lowLevelError, HighLevelError highLevelError)
        {
            LowLevelError = lowLevelError;
            HighLevelError = highLevelError;
        }

        public LowLevelError LowLevelError { get; }

        public HighLevelError HighLevelError { get; }
    }
}
