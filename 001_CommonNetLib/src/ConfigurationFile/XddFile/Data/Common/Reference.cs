using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Common
{
    /// <summary>
    /// A reference is an id pointing to a specific element in the repository.
    /// </summary>
    [Serializable]
    public class Reference : IIdReference
    {

        #region Constructors

        /// <summary>
        /// This class contains an uniqueIdReference to a specified string.
        /// </summary>
        /// <param name="referenceId">The referenced identifier.</param>
        public Reference(string referenceId)
        {
            Id = referenceId;
        }

        #endregion

        #region Method

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with the current object.</param>
        /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type check, so a subclass instance is never equal to a base instance even when
            // the Ids match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            var other = obj as IIdReference;
            // Throws when Id is null; the comparison is ordinal and case sensitive.
            return Id.Equals(other.Id);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // Consistent with Equals because both depend only on Id; a null Id throws here as
            // well.
            return Id.GetHashCode();
        }


        #endregion

        #region Properties

        /// <summary>
        /// Global unique <see cref="IIdReference"/>.
        /// </summary>
        public string Id { get; }

        #endregion
    }
}
