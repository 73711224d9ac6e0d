/*
 * Reference to a user level by unique id; the constructor always passes DereferencingType.Clone to
 * the base class.
 */
using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.User
{
    [Serializable]
    public class UserLevelReference : DataElementReference
    {
        public UserLevelReference(string referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone)
        {
        }
    }
}
