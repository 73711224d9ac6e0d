/*
 * A LowLevelError variant that adds no behaviour: both checks and ToString are inherited
 * unchanged.
 */
using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors
{
    public class MsiErrorCodeErrors : LowLevelError
    {
        public MsiErrorCodeErrors(EventArgs eventArgs) : base(eventArgs)
        {
        }
    }
}
