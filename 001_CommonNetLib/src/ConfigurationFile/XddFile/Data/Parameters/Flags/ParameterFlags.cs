using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Flags
{
    /// <summary>
    /// Defines the parameter flags to be used in the device description.
    /// </summary>
    [Serializable]
    public class ParameterFlags : IParameterFlags
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this parameter flags in external elements.</param>
        /// <param name="name">Name of the flags (user-defined not standard).</param>
        /// <param name="access">Access of the parameter.</param>
        /// <param name="pdoMapping">PDO-Mapping of the parameter.</param>
        /// <param name="backup">Parameter can be saved to device persistence.</param>
        /// <param name="setting">Parameter can be saved in a setting file.</param>
        /// <param name="fieldbus0">Fieldbus relation of the parameter.</param>
        /// <param name="fieldbus1">Fieldbus relation of the parameter.</param>
        /// <param name="fieldbus2">Fieldbus relation of the parameter.</param>
        /// <param name="controller1">Controller relation of the parameter.</param>
        /// <param name="ctoParameter">Parameter is a CtoParameter.</param>
        public ParameterFlags(string uniqueId, string name, ParameterAccess access, ParameterPdoMapping pdoMapping,
            bool backup, bool setting, IFieldbus fieldbus0, IFieldbus fieldbus1, IFieldbus fieldbus2, IController controller1,
            bool ctoParameter)
        {
            // Every value is stored as passed, and nothing cross-checks access against PDO mapping
            // or the backup and setting flags.
            UniqueId = uniqueId;
            Name = name;
            Access = access;
            PdoMapping = pdoMapping;
            Backup = backup;
            Setting = setting;
            // The three fieldbus slots and the controller slot are kept in the order given, and
            // each may be null. Callers that swap arguments get a different slot, because nothing
            // ties a slot to a fieldbus type.
            Fieldbus0 = fieldbus0;
            Fieldbus1 = fieldbus1;
            Fieldbus2 = fieldbus2;
            Controller1 = controller1;
            // The CTO flag is independent of the other flags and is stored without any check.
            CtoParameter = ctoParameter;
        }

        #region Implementation of IParameterFlags

        /// <summary>
        /// Unique string identifier to reference this parameter flags in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Name of the flags (user-defined not standard).
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Access of the parameter.
        /// </summary>
        public ParameterAccess Access { get; }

        /// <summary>
        /// PDO-Mapping of the parameter.
        /// </summary>
        public ParameterPdoMapping PdoMapping { get; }

        /// <summary>
        /// Parameter can be saved to device persistence
        /// </summary>
        public bool Backup { get; }

        /// <summary>
        /// Parameter can be saved in a setting file (project file).
        /// </summary>
        public bool Setting { get; }

        /// <summary>
        /// Fieldbus relation of the parameter.
        /// </summary>
        public IFieldbus Fieldbus0 { get; }

        /// <summary>
        /// Fieldbus relation of the parameter.
        /// </summary>
        public IFieldbus Fieldbus1 { get; }

        /// <summary>
        /// Fieldbus relation of the parameter.
        /// </summary>
        public IFieldbus Fieldbus2 { get; }

        /// <summary>
        /// Controller relation of the parameter.
        /// </summary>
        public IController Controller1 { get; }

        /// <summary>
        /// Parameter is a CtoParameter.
        /// </summary>
        public bool CtoParameter { get; }
        #endregion
    }
}
