using InstallerBL.Application;

namespace ProductBootstrapperUI.Application
{
    /// <summary>
    /// Entry point that supplies the product-specific application root.
    /// </summary>
    public class ProductBootstrapperApplication: WixBootstrapperApplication
    {
        protected override WixBootstrapperApplicationRoot CreateApplicationRoot()
        {
            return new ProductBootstrapperApplicationRoot();
        }
    }
}
