/*
 * Parses an XML document into a device profile, indexes the elements that carry unique ids, and
 * resolves the references of parameters, allowed values, parameter groups and CTO parameters
 * against that index. Load clears the index after each parse and fills it from parameters, allowed
 * values, enumerations, enumeration entries, structures and units. Only then does it dereference,
 * handing itself to each reference so that the reference resolves through GetReferencedObject.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces;
using CommonNetLib.ConfigurationFile.Interfaces.Data;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser;

namespace CommonNetLib.ConfigurationFile.XddFile
{
    /// <summary>
    /// Loads an XDD file into a device profile and serves its parameters, data types, enumeration
    /// entries, units and allowed values by unique id, so that the references of parameters,
    /// allowed values, parameter groups and CTO parameters resolve.
    /// </summary>
    public partial class XddFile : IDataElementRepository
    {
        /// <summary>
        /// Index from unique id to element, rebuilt on each Load; a later element with the same id
        /// replaces an earlier one.
        /// </summary>
        private readonly Dictionary<string, IDataElement> _dataElements = new Dictionary<string, IDataElement>();

        public IDeviceProfile DeviceProfile { get; private set; }

        public bool Load(string path)
        {
            // The stream is disposed once parsing returns or throws.
            using (var stream = File.OpenRead(path))
            {
                return Load(stream);
            }
        }

        /// <summary>
        /// False when the root element is not the device profile; a file the section parsers
        /// cannot read throws.
        /// </summary>
        public bool Load(Stream stream)
        {
            var document = new XmlDocument();
            document.Load(stream);
            DeviceProfile = new XddParser().Parse(document);
            // Cleared after parsing, so elements of a previously loaded file no longer resolve; if
            // the parse throws, the old profile and index stay.
            _dataElements.Clear();

            var applicationProcess = DeviceProfile?.ApplicationProcess;
            if (applicationProcess != null)
            {
                // Only entries that are IParameterEntry are indexed and dereferenced; other
                // dictionary entries are passed over.
                var parameters = applicationProcess.ParameterDictionary.GetEntries().OfType<IParameterEntry>().ToList();
                var allowedValues = parameters.SelectMany(x => x.AllowedValues).ToList();
                parameters.ForEach(x => AddDataElement(x.UniqueId, x));
                allowedValues.ForEach(x => AddDataElement(x.UniqueId, x));
                applicationProcess.DataTypeList?.Enums.ForEach(x => AddDataElement(x.UniqueId, x));
                applicationProcess.DataTypeList?.Enums.SelectMany(x => x.Entries).ToList().ForEach(x => AddDataElement(x.UniqueId, x));
                applicationProcess.DataTypeList?.Structs.ForEach(x => AddDataElement(x.UniqueId, x));
                applicationProcess.UnitsList?.Units.SelectMany(x => x.PhysicalQuantities).SelectMany(x => x.Units).ToList().ForEach(x => AddDataElement(x.UniqueId, x));

                // Indexing finishes before any dereference, so a reference resolves whether its
                // target appears before or after it in the file.
                Dereference(parameters.Select(x => x.DataTypeReference));
                Dereference(parameters.SelectMany(x => x.UnitReferences.Concat(x.AllowedValueReferences).Concat(x.DefaultValues.SelectMany(value => new[] { value.ParameterReference, value.EnumerationEntryReference }))));
                Dereference(allowedValues.SelectMany(x => x.EnumerationEntryReferences));
                // Null when the file has no parameter group list; Dereference then does nothing.
                Dereference(applicationProcess.ParameterGroupList?.Groups.SelectMany(x => x.ParameterReferences));
                Dereference(DeviceProfile.DeviceManager?.CtoConfigurationList?.CtoConfigurations.SelectMany(x => x.Parameters).Select(x => x.ParameterReference));
            }
            // A null profile means the root element was not the device profile; the index is then
            // left empty.
            return DeviceProfile != null;
        }

        private void AddDataElement(string uniqueId, object element)
        {
            // Elements without an id, or not implementing IDataElement, are not indexed.
            if (!string.IsNullOrEmpty(uniqueId) && element is IDataElement dataElement)
            {
                _dataElements[uniqueId] = dataElement;
            }
        }

        /// <summary>
        /// References that are missing (null) are passed over.
        /// </summary>
        private void Dereference(IEnumerable<IDataElementReference> references)
        {
            references?.Where(x => x != null).ToList().ForEach(x => x.Dereference(this));
        }

        public IDataElement GetReferencedObject(string uniqueId)
        {
            // Unknown or null ids give null rather than throwing.
            return uniqueId != null && _dataElements.TryGetValue(uniqueId, out var element) ? element : null;
        }
    }
}
