/*
 * WPF user control with one dependency property, WizardContent, that holds a WizardContentView.
 * The value is kept in the WPF property system rather than in a backing field, so XAML can bind to
 * it or set it through a style or template.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Content;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses
{
    public class WizardView : UserControl
    {
        public static readonly DependencyProperty WizardContentProperty = DependencyProperty.Register("WizardContent", typeof(WizardContentView),
            typeof(WizardView), new UIPropertyMetadata());

        #region Properties
        /// <summary>
        /// Gets or sets WizardContentView.
        /// </summary>
        public WizardContentView WizardContent
        {
            get { return (WizardContentView)GetValue(WizardContentProperty); }
            set { SetValue(WizardContentProperty, value); }
        }
        #endregion
    }
}
