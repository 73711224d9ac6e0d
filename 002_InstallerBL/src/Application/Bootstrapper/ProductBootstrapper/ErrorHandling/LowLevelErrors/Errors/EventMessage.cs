/*
 * A low-level error that only carries the event arguments it was built from, with no behavior of
 * its own.
 */
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors
{
    public class EventMessage : LowLevelError
    {
        public EventMessage(EventArgs eventArgs) : base(eventArgs)
        {
        }
    }
}
