/*
 * Holds the device's user levels in the list given to the constructor, which is kept by reference
 * rather than copied.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.User
{
	public class UserLevelList : IUserLevelList
	{
		public UserLevelList(List<IUserLevel> userLevels)
		{
			UserLevels = userLevels;
		}

		/// <inheritdoc />
		public List<IUserLevel> UserLevels { get; }
	}
}
