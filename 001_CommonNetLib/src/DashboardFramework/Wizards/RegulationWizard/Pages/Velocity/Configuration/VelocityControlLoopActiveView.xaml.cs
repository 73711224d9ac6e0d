/*
 * Code-behind that sets the view model's default expander states from the view's rendered height,
 * both once the view is loaded and whenever its DataContext changes. Both event handlers pass the
 * sender to one shared routine, which does nothing unless the element is loaded and the
 * DataContext is a VelocityControlLoopActiveViewModel.
 */
namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  public partial class VelocityControlLoopActiveView
  {
    #region constructor
    public VelocityControlLoopActiveView()
    {
      this.InitializeComponent();
    }
    #endregion

    #region event handling methods
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      this.InitExpanderStates(sender as FrameworkElement);
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this.InitExpanderStates(sender as FrameworkElement);
    }
    #endregion

    #region private methods
    private void InitExpanderStates(FrameworkElement frameworkElement)
    {
      VelocityControlLoopActiveViewModel viewmodel = this.DataContext as VelocityControlLoopActiveViewModel;
      // A DataContext change that arrives before loading is skipped here, and OnLoaded applies the
      // states later.
      if (frameworkElement != null && viewmodel != null && frameworkElement.IsLoaded)
      {
        // The comparison is strict, so a height of 600 gives true and a height of exactly 595
        // gives false.
        Boolean collapseOptionalFunctions = (frameworkElement.ActualHeight > 595);
        viewmodel.InitDefaultExpansion(collapseOptionalFunctions, true, true);
      }
    }
    #endregion
  }
}
