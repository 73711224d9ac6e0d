using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Limits a range in the same manner as the standard does by a dimension.
    /// </summary>
    [Serializable]
    public class ParameterRange : IParameterRange
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this value range in external elements.</param>
        /// <param name="startIndex">First index of a parameter.</param>
        /// <param name="lastIndex">Last index of a parameter.</param>
        /// <param name="startSubIndex">First sub-index of a parameter.</param>
        /// <param name="lastSubIndex">Last sub-index of a parameter.</param>
        public ParameterRange(string uniqueId, string startIndex, string lastIndex, string startSubIndex, string lastSubIndex)
        {
            // The indices are kept as strings and never parsed, so their number format and the
            // order start not greater than last are not checked. An empty or null sub-index is
            // stored as it is.
            UniqueId = uniqueId;
            StartIndex = startIndex;
            LastIndex = lastIndex;
            StartSubIndex = startSubIndex;
            LastSubIndex = lastSubIndex;
        }

        #region Implementation of IParameterRange

        /// <summary>
        /// Unique string identifier to reference this value range in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// First index of a parameter.
        /// </summary>
        public string StartIndex { get; }

        /// <summary>
        /// Last index of a parameter.
        /// </summary>
        public string LastIndex { get; }

        /// <summary>
        /// First sub-index of a parameter.
        /// </summary>
        public string StartSubIndex { get; }

        /// <summary>
        /// Last sub-index of a parameter.
        /// </summary>
        public string LastSubIndex { get; }
        #endregion
    }
}
