/*
 * Registers ProductBootstrapperApplication as the bundle's bootstrapper application, which only
 * supplies the product-specific application root.
 */
using InstallerBL.Application;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(ProductBootstrapperUI.Application.ProductBootstrapperApplication))]

namespace ProductBootstrapperUI.Application
{
    public class ProductBootstrapperApplication: WixBootstrapperApplication
    {
        protected override WixBootstrapperApplicationRoot CreateApplicationRoot()
        {
            return new ProductBootstrapperApplicationRoot();
        }
    }
}
