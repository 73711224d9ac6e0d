using System;

namespace CommonNetLib.Controls.WebCtrl
{
    /// <summary>
    /// A link clicked in the web browser view.
    /// </summary>
    public class NavigatingEventArgs : EventArgs
    {
        public NavigatingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
