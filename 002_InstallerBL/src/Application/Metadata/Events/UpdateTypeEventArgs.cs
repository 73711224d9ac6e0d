/*
 * Event data that carries no values of its own.
 */
using System;

namespace InstallerBL.Application.Metadata.Events
{
    public class UpdateTypeEventArgs : EventArgs
    {
    }
}
