/*
 * Chooses the tree data template by the type of the bound item, using the package template for any
 * other item.
 */
using System.Windows;
using System.Windows.Controls;
using ProductBootstrapperUI.Views.ProductInstallation.UseCases;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree.Selectors
{
    public class TreePackageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UseCaseTemplate { get; set; }
        public DataTemplate PackageTemplate { get; set; }
        public DataTemplate FeatureTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate foundDataTemplate = PackageTemplate;
            if (item is UseCaseViewModel)
            {
                foundDataTemplate = UseCaseTemplate;
            }
            // This is a separate if, so a later package or feature match replaces a use-case
            // choice made just above.
            if (item is PackageViewModel)
            {
                foundDataTemplate = PackageTemplate;
            }
            else if (item is FeatureViewModel)
            {
                foundDataTemplate = FeatureTemplate;
            }
            return foundDataTemplate;
        }
    }
}
