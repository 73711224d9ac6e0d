/*
 * Loads the product setup XML file into ComponentStates and checks each state against the product
 * catalog. Read must come before Verify, because Verify iterates ComponentStates, which stays null
 * until Read sets it. Verify does not stop at the first failure: every bad state is reported,
 * every good one is logged, and the result is false if any state failed.
 */
using System.Reflection;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups
{
    /// <summary>
    /// The product setup file given with -productsetup:
    /// <c>&lt;ProductSetup&gt;&lt;ComponentStates&gt;&lt;ComponentState .../&gt;...</c>.
    /// </summary>
    public class ProductSetup : PayloadElement
    {
        public ProductSetup(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader)
            : base(errorManagerEvents, mediaReader)
        {
        }

        public ComponentStates ComponentStates { get; private set; }

        public void Read(string path)
        {
            // A null XmlResolver keeps the document from resolving external entities or DTDs while
            // it loads.
            var document = new XmlDocument { XmlResolver = null };
            document.Load(path);
            var node = FindRequiredChildNode(document, InstallerConstants.InstallerCatalogComponentStatesTagname);
            // A new ComponentStates replaces any earlier one, so reading a second file does not
            // merge the states.
            ComponentStates = new ComponentStates();
            ComponentStates.Read(node);
        }

        /// <summary>
        /// Reports every state whose id is empty or names no component of the catalog.
        /// </summary>
        public bool Verify(ProductCatalogDocument productCatalog)
        {
            var result = true;
            foreach (var state in ComponentStates.Items)
            {
                // Error and log source tag, for example "ProductSetup::Verify".
                string source = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
                // Empty ids get their own error and are not passed to the catalog check.
                if (string.IsNullOrEmpty(state.UniqueId))
                {
                    result = false;
                    ErrorManagerEvents.Error(this, DaltelixErrors.ProductSetupProductIdIsNullOrEmpty, source, "ComponentState without uniqueID.");
                }
                else if (!productCatalog.VerifyComponent(state))
                {
                    result = false;
                    ErrorManagerEvents.Error(this, DaltelixErrors.ProductSetupProductIdNotFound, source, $"ComponentState '{state.UniqueId}' not found in the product catalog.");
                }
                else
                {
                    WixLogger.Info(source, $"Verified {state}");
                }
            }

            return result;
        }
    }
}
