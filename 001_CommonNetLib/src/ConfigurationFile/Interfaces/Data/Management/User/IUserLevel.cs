/*
 * User level entry: unique id, a UserLevelRole enum, labels and a Password string, all get-only
 * through this interface.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User
{
    public interface IUserLevel
    {
        string UniqueId { get;  }
        UserLevelRole Role { get; }
        List<ILabel> Labels { get;  }
        string Password { get; }
    }
}
