/*
 * Event data that hands one DetectResult, a low-level error paired with its high-level reading, to
 * whoever handles detection results.
 */
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class DetectResultEventArgs : EventArgs
    {
        public DetectResultEventArgs(DetectResult detectResult)
        {
            this.DetectResult = detectResult;
        }

        public DetectResult DetectResult { get; }
    }
}
