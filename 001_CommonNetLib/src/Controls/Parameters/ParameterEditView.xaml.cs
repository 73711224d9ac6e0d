using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonNetLib.Controls.Parameters
{
    /// <summary>
    /// Label and value field of a ParameterEditViewModel; the field's focus and key events go to
    /// the view model's commands.
    /// </summary>
    public partial class ParameterEditView : UserControl
    {
        public ParameterEditView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => (e.NewValue as ParameterEditViewModel)?.InitView(this);
        }

        private ParameterEditViewModel ViewModel => DataContext as ParameterEditViewModel;

        private void OnGotFocus(object sender, RoutedEventArgs e) => ViewModel?.GotFocusCommand.Execute(e);

        private void OnLostFocus(object sender, RoutedEventArgs e) => ViewModel?.LostFocusCommand.Execute(null);

        private void OnKeyUp(object sender, KeyEventArgs e) => ViewModel?.KeyUpCommand.Execute(e);

        private void OnPreviewKeyDown(object sender, KeyEventArgs e) => ViewModel?.PreviewKeyDownCommand.Execute(e);
    }
}
