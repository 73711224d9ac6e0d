/*
 * Closes the dialog when its view model reports a DialogResult. A change of DataContext moves the
 * PropertyChanged subscription from the old view model to the new one. A change named DialogResult
 * is read by reflection and copied to the window's own DialogResult.
 */
using System.ComponentModel;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes
{
    /// <summary>
    /// Dialog window whose view model closes it by setting its DialogResult property.
    /// </summary>
    public class CommandParametersWindowView : Window
    {
        public CommandParametersWindowView()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            DataContextChanged += OnDataContextChanged;
            // The dialog's own window has no application resources: it takes the library's strings.
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new System.Uri("/CommonNetLib;component/Themes/Generic.xaml", System.UriKind.Relative) });
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing from the old view model stops it from closing this window after it has
            // been replaced.
            if (e.OldValue is INotifyPropertyChanged oldViewModel)
            {
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
            if (e.NewValue is INotifyPropertyChanged newViewModel)
            {
                newViewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // DialogResult can only be set on a window that ShowDialog has opened, so changes that
            // arrive while the window is not visible are dropped.
            if (e.PropertyName == "DialogResult" && IsVisible)
            {
                DialogResult = (bool?)sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
            }
        }
    }
}
