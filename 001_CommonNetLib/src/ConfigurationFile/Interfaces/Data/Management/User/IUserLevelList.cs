/*
 * Wraps the list of IUserLevel entries.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User
{
    public interface IUserLevelList
    {
        List<IUserLevel> UserLevels { get; }
    }
}
