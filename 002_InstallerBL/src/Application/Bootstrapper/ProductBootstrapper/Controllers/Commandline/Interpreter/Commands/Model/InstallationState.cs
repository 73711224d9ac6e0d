/*
 * Holds the products of an installation as an XML-serializable list and answers whether a use case
 * or a product is marked installed. The constructor snapshots the products from the application
 * interface, and the parameterless one is for XmlSerializer.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using InstallerBL.Application.Interfaces;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    [Serializable]
    public class InstallationState
    {
        [XmlElement(ElementName = "Product")]
        public ProductSerializer[] Products { get; set; }

        public InstallationState()
        {
        }

        public InstallationState(IApplicationInterface applicationInterface)
        {
            Products = applicationInterface.GetProducts().ToArray();
        }

        /// <summary>
        /// Is UseCase installed?
        /// </summary>
        public bool IsUseCaseInstalled(string uniqueId)
        {
            bool installed = false;

            // With no products loaded, both queries return false.
            if (Products != null)
            {
                installed = Products.Any(product => product.IsUseCaseInstalled(uniqueId));
            }

            return installed;
        }

        /// <summary>
        /// Is Product installed?
        /// </summary>
        public bool IsProductInstalled(string uniqueId)
        {
            bool installed = false;

            if (Products != null)
            {
                // Ids compare case-insensitively, so 'Abc' matches 'ABC', and the product must
                // also have status Installed.
                installed = Products.ToList().Any(product =>
                    product.UniqueId.ToLower().Equals(uniqueId.ToLower()) && product.Status == EProductStatus.Installed);
            }

            return installed;
        }
    }
}
