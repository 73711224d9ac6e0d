/*
 * Option flags with distinct power-of-two values, so they combine with bitwise OR.
 */
using System;

namespace OpenMcdf
{
    [Flags]
    public enum CFSConfiguration
    {
        Default = 0x1,
        SectorRecycle = 0x2, 
        EraseFreeSectors = 0x4, 
        NoValidationException = 0x08, 
        LeaveOpen = 0x0010
    }
}
