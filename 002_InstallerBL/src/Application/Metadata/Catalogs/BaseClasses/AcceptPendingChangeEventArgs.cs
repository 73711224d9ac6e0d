/*
 * Event argument type that carries no data beyond EventArgs.
 */
using System;

namespace InstallerBL.Application.Metadata.Catalogs.BaseClasses
{
    public class AcceptPendingChangeEventArgs : EventArgs
    {
    }
}
