/*
 * Stores and retrieves program install paths through the inherited parameter read and write
 * methods. One fixed key holds the shared location, and a key derived from each product's unique
 * id holds that product's own location. The constructors only log which overload ran; the second
 * also passes the compact installer name to the base class.
 */
using System.Reflection;
using InstallerBL.Application.Bootstrapper.Common.Persistence;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Persistence
{
    public class ProductPersistenceManager : PersistenceManager, IProductPersistenceManager
    {
        private const string LocationPathSharedKeyName = "LocationPathShared";

        public ProductPersistenceManager()
        {
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Constructor 1 called.");
        }

        public ProductPersistenceManager(string installerCompactName)
            : base (installerCompactName)
        {
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Constructor 2 called. InstallerCompactName = {installerCompactName}");
        }


        /// <summary>
        /// Returns the base read's success flag; the out value is nullable, so check the flag
        /// before using the path.
        /// </summary>
        public bool ReadProgramSharedPath(out string? programSharedLocationPath) => ReadParameterValue(LocationPathSharedKeyName, out programSharedLocationPath);

        public void WriteProgramSharedPath(string programSharedLocationPath) => WriteParameterValue(LocationPathSharedKeyName, programSharedLocationPath);

        public bool ReadProgramPath(string productUniqueId, out string? programLocationPath) => ReadParameterValue(GetKeyForProgramLocation(productUniqueId), out programLocationPath);

        public void WriteProgramPath(string productUniqueId, string programLocationPath) => WriteParameterValue(GetKeyForProgramLocation(productUniqueId), programLocationPath);
    }
}
