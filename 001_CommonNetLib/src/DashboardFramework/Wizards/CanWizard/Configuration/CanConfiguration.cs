/*
 * Bundles the SDO, PDO and error-protocol configuration objects of one axis, so the CAN wizard can
 * read them from the node and write changes back. The constructor builds all three from the same
 * axis proxy and parameter dictionary. The properties hand those instances to the pages. Read
 * loads them in the order SDO, PDO, error protocol and stops at the first failure.
 * WriteAllParameters writes only the PDO and error-protocol objects and also stops at the first
 * failure.
 */
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration
{
    /// <summary>
    /// CanConfiguration stores all relevant information to display the Standard CanOpen Parameters. 
    /// It keeps Track of the modified parameters and consolidates this changes to save them
    /// permanently.
    /// </summary>
    public class CanConfiguration
    {
        #region  ===== External Local Data
        /// <summary>
        /// Held only to be passed into each sub-configuration when it is created.
        /// </summary>
        private readonly AxisProxy                 _axis;
        private readonly ParameterDictionaryProxy  _parameterDictionary;
        #endregion
        
        #region  ===== Explicit Local Data
        /// <summary>
        /// Assigned only by the Create methods below and never reset, so the properties return the
        /// same instances for the lifetime of this object.
        /// </summary>
        private SdoConfiguration.SdoConfiguration                       _sdoConfiguration;
        private PdoConfiguration.PdoConfiguration                       _pdoConfiguration;
        private ErrorProtocolConfiguration.ErrorProtocolConfiguration   _errorProtocolConfiguration;
        #endregion

        #region  ===== life cycle management

        public CanConfiguration(AxisProxy axis, ParameterDictionaryProxy parameterDictionary)
        {
            _axis                  = axis;
            _parameterDictionary   = parameterDictionary;

            CreateSdoConfiguration();
            CreatePdoConfiguration();
            CreateErrorProtocolConfiguration();
        }
        
        private void CreateSdoConfiguration()
        {
            // The null check keeps an existing instance, so a repeated call would not replace an
            // object the pages already hold.
            if (_sdoConfiguration == null)
            {
                _sdoConfiguration = new SdoConfiguration.SdoConfiguration(_axis, _parameterDictionary);
            }
        }

        private void CreatePdoConfiguration()
        {
            if (_pdoConfiguration == null)
            {
                _pdoConfiguration = new PdoConfiguration.PdoConfiguration(_axis, _parameterDictionary);
            }
        }

        private void CreateErrorProtocolConfiguration()
        {
            if (_errorProtocolConfiguration == null)
            {
                _errorProtocolConfiguration = new ErrorProtocolConfiguration.ErrorProtocolConfiguration(_axis, _parameterDictionary);
            }
        }
        #endregion

        #region  ===== interface

        /// <summary>
        /// Instance of the Sdo Configuration
        /// </summary>
        public SdoConfiguration.SdoConfiguration SdoConfiguration
        {
            get { return _sdoConfiguration; }
        }

        /// <summary>
        /// Instance of the Pdo Configuration
        /// </summary>
        public PdoConfiguration.PdoConfiguration PdoConfiguration
        {
            get { return _pdoConfiguration; }
        }

        /// <summary>
        /// Instance of the ErrorProtocol Configuration
        /// </summary>
        public ErrorProtocolConfiguration.ErrorProtocolConfiguration ErrorProtocolConfiguration
        {
            get { return _errorProtocolConfiguration; }
        }

        /// <summary>
        /// Reads all Configurations
        /// </summary>
        /// <returns></returns>
        public bool Read()
        {
            // Starts false, so a missing PDO configuration makes Read report failure without
            // reading anything.
            bool retVal = false;

            if (PdoConfiguration != null)
            {
                // Each later Read runs only if every earlier one returned true. For example, if
                // the PDO read fails, the error-protocol read is skipped and false is returned.
                retVal = SdoConfiguration.Read();

                if (retVal == true)
                {
                    retVal = PdoConfiguration.Read();
                }

                if (retVal == true)
                {
                    retVal = ErrorProtocolConfiguration.Read();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Save the modified Pdo and ErrorProtocol configuration objects to the Node
        /// </summary>
        /// <returns></returns>
        public bool WriteAllParameters()
        {
            // The SDO configuration is not written here; only PDO and error-protocol changes are
            // sent.
            bool retVal = false;

            if (PdoConfiguration != null)
            {
                retVal = PdoConfiguration.WriteAllParameters();

                if (retVal == true)
                {
                    // Reached only after the PDO write succeeded, so a false result here can leave
                    // the PDO changes written while the error-protocol changes are not.
                    retVal = ErrorProtocolConfiguration.WriteAllParameters();
                }
            }

            return retVal;
        }
        #endregion

    }
}
