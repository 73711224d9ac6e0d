/*
 * Describes one input/output direction: a raw string value, a reference to an enumeration entry,
 * display labels and a functionality selection. Value and EnumerationEntryReference are stored
 * independently, so nothing here keeps them consistent with each other. Each argument is assigned
 * once and never changed.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class InputOutputDirection : IInputOutputDirection
    {
        public InputOutputDirection(string value,
            IDataElementReference enumerationEntryReference,
            List<ILabel> labels,
            IFunctionalitySelection functionalitySelection)
        {
            Value = value;
            EnumerationEntryReference = enumerationEntryReference;
            Labels = labels;
            FunctionalitySelection = functionalitySelection;
        }

        public string Value { get; }

        public IDataElementReference EnumerationEntryReference { get; }

        public List<ILabel> Labels { get; }

        public IFunctionalitySelection FunctionalitySelection { get; }
    }
}
