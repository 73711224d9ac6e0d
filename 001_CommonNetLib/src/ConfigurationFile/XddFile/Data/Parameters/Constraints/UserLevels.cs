using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Contains a collection of user levels referenced by one user interface element.
    /// </summary>
    [Serializable]
    public class UserLevels : IUserLevels
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userLevelReferences">References to user levels.</param>
        public UserLevels(List<IDataElementReference> userLevelReferences)
        {
            // The references are kept in the caller's list. Duplicates or an empty list are
            // accepted as given.
            UserLevelReferences = userLevelReferences;
        }

        #region Implementation of IUserLevels

        /// <summary>
        /// References to user levels.
        /// </summary>
        public List<IDataElementReference> UserLevelReferences { get; }
        #endregion
    }
}
