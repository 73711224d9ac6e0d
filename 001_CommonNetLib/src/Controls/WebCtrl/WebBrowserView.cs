using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.Controls.WebCtrl
{
    /// <summary>
    /// Shows the HtmlData of its WebBrowserViewModel. A clicked link does not navigate the browser
    /// away; it is handed to the view model's Navigating event.
    /// </summary>
    public class WebBrowserView : UserControl
    {
        private readonly WebBrowser _browser = new WebBrowser();

        public WebBrowserView()
        {
            Content = _browser;
            _browser.Navigating += OnBrowserNavigating;
            DataContextChanged += OnDataContextChanged;
        }

        private WebBrowserViewModel ViewModel => DataContext as WebBrowserViewModel;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is WebBrowserViewModel oldViewModel)
            {
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += OnViewModelPropertyChanged;
                ShowHtml();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WebBrowserViewModel.HtmlData))
            {
                ShowHtml();
            }
        }

        private void ShowHtml()
        {
            // NavigateToString refuses an empty document.
            string html = ViewModel.HtmlData;
            _browser.NavigateToString(string.IsNullOrEmpty(html) ? " " : html);
        }

        private void OnBrowserNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // NavigateToString navigates without a Uri; only link clicks carry one.
            if (e.Uri != null && ViewModel != null)
            {
                e.Cancel = true;
                ViewModel.OnNavigating(e.Uri);
            }
        }
    }
}
