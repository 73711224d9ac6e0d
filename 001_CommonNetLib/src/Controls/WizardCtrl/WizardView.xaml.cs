/*
 * Whenever its DataContext becomes a WizardViewModelBase, the view passes itself to that model to
 * set up page transitions and then asks the model to show its active page.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.Controls.WizardCtrl
{
    /// <summary>
    /// Interaction logic for WizardView.xaml
    /// </summary>
    public partial class WizardView : UserControl
    {
        #region Constructor

        public WizardView()
        {
            InitializeComponent();
            DataContextChanged += (OnDataContextChanged);            
        }
        #endregion

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, leaves the view untouched.
            if (e.NewValue is WizardViewModelBase)
            {
                var model = e.NewValue as WizardViewModelBase;
                model.InitPageTransition(this);
                model.ShowActivePage();
            }
        }
    }
}
