using System;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.Controls.WebCtrl
{
    /// <summary>
    /// The HTML a WebBrowserView shows; the view hands clicked links on through Navigating.
    /// </summary>
    public class WebBrowserViewModel : ViewModelBase
    {
        private string _htmlData;

        public event EventHandler<NavigatingEventArgs> Navigating;

        public string HtmlData
        {
            get { return _htmlData; }
            set
            {
                _htmlData = value;
                OnPropertyChanged();
            }
        }

        public void OnNavigating(Uri uri)
        {
            Navigating?.Invoke(this, new NavigatingEventArgs(uri));
        }
    }
}
