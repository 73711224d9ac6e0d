/*
 * Enumerates three feature search modes: vital only, optional only, or both.
 */
namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Classes
{
    public enum FeatureSearchMode
    {
        Vital,
        Optional,
        Both
    }
}
