/*
 * Picks the installer page template for an item. A progress view model gets the progress template.
 * A product-state view model gets the products template, and so does any other item, null
 * included. Both templates are set from outside through the two properties; an unset template
 * yields null.
 */
using System.Windows;
using System.Windows.Controls;
using ProductBootstrapperUI.Views.Progress;
using ProductBootstrapperUI.Views.State;

namespace ProductBootstrapperUI.Views.Selectors
{
    public class InstallerPageSelector : DataTemplateSelector
    {
        public DataTemplate ProductsPageTemplate { get; set; }

        public DataTemplate ProgressPageTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = ProductsPageTemplate;

            if (item is ProductStateViewModel)
            {
                template = ProductsPageTemplate;
            }
            else if (item is ProductProgressViewModel)
            {
                template = ProgressPageTemplate;
            }

            return template;
        }
    }
}
