using System;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups
{
    /// <summary>
    /// Values are bit flags and may be combined; for example, Preselected | Visible gives 0x3.
    /// </summary>
    [Flags]
    public enum ComponentStateAttribute
    {
        /// <summary>
        /// A zero value means no flag is set.
        /// </summary>
        Undefined = 0x0,//setup will always complete with a default value
        Preselected = 0x1,
        Visible = 0x2,
        LastInstalled = 0x4,
    }

    /// <summary>
    /// Tells whether a component state is about its preselection or its activity.
    /// </summary>
    public enum ComponentStateMode
    {
        Undefined,
        Preselection,
        Activity,
    }
}
