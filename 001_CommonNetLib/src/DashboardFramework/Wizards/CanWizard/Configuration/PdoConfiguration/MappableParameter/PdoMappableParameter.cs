namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter
{
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

    /// <summary>
    /// A object which can be mapped in a PDO.
    /// </summary>
    public class PdoMappableParameter
    {
        /// <summary>
        /// Sets or gets the Parameter.
        /// </summary>
        public ParameterEntryProxy Parameter { get; set; }

        /// <summary>
        /// Gets the size in byte.
        /// </summary>
        public uint SizeInBytes
        {
            // A null Parameter counts as 0 bytes, so it always fits the size check.
            get
            {
                uint size = 0;
                if (Parameter != null)
                {
                    size = Parameter.SizeInBytes;
                }
                return size;
            }
        }

        /// <summary>
        /// Gets the name of the parameter, that should be mapped.
        /// </summary>
        public string Name
        {
            get
            {
                string name = string.Empty;
                if (Parameter != null)
                {
                    name = Parameter.Label;
                }
                return name;
            }
        }

        /// <summary>
        /// Gets the index of the parameter, that should be mapped.
        /// </summary>
        public ushort Index
        {
            // Index and sub-index are what the duplicate check compares and what gets written into
            // the mapping entry.
            get
            {
                ushort index = 0;
                if (Parameter != null)
                {
                    index = Parameter.Index;
                }
                return index;
            }
        }

        /// <summary>
        /// Gets the subIndex of the parameter, that should be mapped.
        /// </summary>
        public byte SubIndex
        {
            get
            {
                byte subIndex = 0;
                if (Parameter != null)
                {
                    subIndex = Parameter.SubIndex;
                }
                return subIndex;
            }
        }

        /// <summary>
        /// Gets the size in bit of the parameter, that should be mapped.
        /// </summary>
        public uint SizeInBits
        {
            // Only the low byte fits in the mapping entry; a larger value would spill into the
            // sub-index bits.
            get
            {
                uint size = 0;
                if (Parameter != null)
                {
                    size = Parameter.SizeInBits;
                }
                return size;
            }
        }
    }
}
