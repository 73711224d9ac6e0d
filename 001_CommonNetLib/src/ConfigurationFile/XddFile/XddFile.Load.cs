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
    /// Loads an XDD file into a device profile and serves its parameters and data types by unique
    /// id, so that the references of parameters and parameter groups resolve.
    /// </summary>
    public partial class XddFile : IDataElementRepository
    {
        private readonly Dictionary<string, IDataElement> _dataElements = new Dictionary<string, IDataElement>();

        public IDeviceProfile DeviceProfile { get; private set; }

        public bool Load(string path)
        {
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
            _dataElements.Clear();

            var applicationProcess = DeviceProfile?.ApplicationProcess;
            if (applicationProcess != null)
            {
                var parameters = applicationProcess.ParameterDictionary.Parameters
                    .SelectMany(x => x is IStructuredParameterEntry structured ? structured.Parameters : new List<IParameterEntryBase> { x })
                    .OfType<IParameterEntry>().ToList();
                parameters.ForEach(x => AddDataElement(x.UniqueId, x));
                applicationProcess.DataTypeList?.Enums.ForEach(x => AddDataElement(x.UniqueId, x));
                applicationProcess.DataTypeList?.Structs.ForEach(x => AddDataElement(x.UniqueId, x));

                parameters.ForEach(x => x.DataTypeReference?.Dereference(this));
                applicationProcess.ParameterGroupList?.Groups.SelectMany(x => x.ParameterReferences).ToList().ForEach(x => x.Dereference(this));
            }
            return DeviceProfile != null;
        }

        private void AddDataElement(string uniqueId, object element)
        {
            if (uniqueId != null && element is IDataElement dataElement)
            {
                _dataElements[uniqueId] = dataElement;
            }
        }

        public IDataElement GetReferencedObject(string uniqueId)
        {
            return uniqueId != null && _dataElements.TryGetValue(uniqueId, out var element) ? element : null;
        }
    }
}
