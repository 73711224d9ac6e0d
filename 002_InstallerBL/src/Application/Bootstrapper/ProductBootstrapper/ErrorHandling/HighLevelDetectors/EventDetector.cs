using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{

    //
    // HighLevelDetectors based on EventArgs
    // 
    public abstract class EventDetector
    {
        /// <summary>
        /// Must be set before DetectError or CreateResult are called; the detectors dereference it
        /// without checking.
        /// </summary>
        public LowLevelError LowLevelError { get; set; }

        /// <summary>
        /// Detects error. If an error is detected returns a <see cref="DetectResultEventArgs"/>.
        /// </summary>
        /// <param name="previousErrorMessages">
        /// Error messages before received error. <see cref="ErrorMessage"/>.
        /// </param>
        /// <param name="detectResultEventArgs">
        /// Result as <see cref="DetectResultEventArgs"/>.
        /// </param>
        /// <returns>
        /// True if an error found, otherwise false.
        /// </returns>
        public abstract bool DetectError(List<ErrorMessage> previousErrorMessages,
            out DetectResultEventArgs detectResultEventArgs);

        /// <summary>
        /// Creates a <see cref="DetectResultEventArgs"/> containing a <see cref="DetectResult"/>.
        /// </summary>
        /// <param name="error">
        /// <see cref="HighLevelError"/> interpretation of a <see cref="LowLevelError"/>.
        /// </param>
        /// <returns>
        /// <see cref="DetectResultEventArgs"/> containing the <see cref="HighLevelError"/> and a copy of the actual <see cref="LowLevelError"/>.
        /// </returns>
        protected DetectResultEventArgs CreateResult(HighLevelError error)
        {
            // The result holds a new LowLevelError built from the same EventArgs, not the
            // detector's own instance, so later reassignment of LowLevelError on the detector does
            // not change it.
            return new DetectResultEventArgs(new DetectResult(new LowLevelError(LowLevelError.EventArgs), error));
        }
    }
}
