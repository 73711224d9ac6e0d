/*
 * Describes one user level: a unique id, a role from the UserLevelRole enum, display labels and an
 * optional password string.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.User
{
	public class UserLevel : IUserLevel
	{
		/// <summary>
		/// The password is kept exactly as passed, and a null password stays null. The labels list
		/// is stored by reference, not copied.
		/// </summary>
		public UserLevel(string uniqueId, UserLevelRole role, List<ILabel> labels, string? password)
		{
			UniqueId = uniqueId;
			Role = role;
			Labels = labels;
			Password = password;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public UserLevelRole Role { get; }

		/// <inheritdoc />
		public List<ILabel> Labels { get; }

		/// <inheritdoc />
		public string? Password { get; }
	}
}
