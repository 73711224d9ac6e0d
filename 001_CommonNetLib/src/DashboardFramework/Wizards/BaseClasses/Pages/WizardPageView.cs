/*
 * WPF user control with two dependency properties, PageContent and PageContentTwo, each holding a
 * FrameworkElement. XAML can bind or style either one, so a page can supply up to two separate
 * content elements to the view's template.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages
{
    public class WizardPageView : UserControl
    {
        public static readonly DependencyProperty PageContentProperty = DependencyProperty.Register("PageContent",
            typeof(FrameworkElement), typeof(WizardPageView), new UIPropertyMetadata());

        /// <summary>
        /// Registered under the name "PageContentTwo", which matches the PageContentTwo wrapper
        /// below. Bindings, styles and templates refer to the registered name, not to this field's
        /// name.
        /// </summary>
        public static readonly DependencyProperty PageContentPropertyTwo = DependencyProperty.Register("PageContentTwo",
            typeof(FrameworkElement), typeof(WizardPageView), new UIPropertyMetadata());

        #region Properties
        /// <summary>
        /// Gets or sets the PageView.
        /// </summary>
        public FrameworkElement PageContent
        {
            get { return (FrameworkElement)GetValue(PageContentProperty); }
            set { SetValue(PageContentProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the PageView.
        /// </summary>
        public FrameworkElement PageContentTwo
        {
            get { return (FrameworkElement)GetValue(PageContentPropertyTwo); }
            set { SetValue(PageContentPropertyTwo, value); }
        }
        #endregion
    }
}
