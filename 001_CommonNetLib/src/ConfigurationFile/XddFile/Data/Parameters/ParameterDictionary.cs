using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    public partial class ParameterDictionary : IParameterDictionary
    {
        #region Properties
        public List<IParameterEntryBase> Parameters { get; }
        #endregion

        #region Methods
        /// <summary>
        /// The copy holds clones of the entries, so its values change apart from this one's.
        /// </summary>
        public IParameterDictionary Clone()
        {
            return new ParameterDictionary(Parameters.Select(CloneEntry).ToList());
        }

        /// <summary>
        /// A structured entry carries the id of its subindex-0 entry; that parameter is found
        /// first, the structured entry only when the parameter is not shown.
        /// </summary>
        public IParameterEntryBase SearchParameter(string uniqueId)
        {
            return GetEntries().Where(x => x.UniqueId == uniqueId).OrderBy(x => x is IStructuredParameterEntry).FirstOrDefault();
        }

        public IParameterEntryBase SearchParameter(ushort index, byte subIndex)
        {
            return GetEntries().OfType<IParameterEntry>().FirstOrDefault(x => x.Index == index && x.SubIndex == subIndex);
        }

        /// <summary>
        /// All entries with the entries of structured ones following them.
        /// </summary>
        public IEnumerable<IParameterEntryBase> GetEntries()
        {
            return Parameters.SelectMany(x => x is IStructuredParameterEntry structured
                ? new[] { x }.Concat(structured.Parameters)
                : new[] { x });
        }

        private static IParameterEntryBase CloneEntry(IParameterEntryBase entry)
        {
            if (entry is IStructuredParameterEntry structured)
            {
                var copy = new StructuredParameterEntry(structured.UniqueId, structured.Index, structured.Labels);
                structured.Parameters.ForEach(x => copy.AddParameter(CloneEntry(x)));
                return copy;
            }
            return ((IParameterEntry)entry).Clone();
        }
        #endregion

        #region Life-cycle
        public ParameterDictionary(List<IParameterEntryBase> parameters)
        {
            Parameters = parameters;
        }
        #endregion
    }

}
