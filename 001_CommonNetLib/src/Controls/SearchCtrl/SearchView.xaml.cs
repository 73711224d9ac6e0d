/*
 * Keeps the search list popup placed correctly when the window holding the control moves or
 * changes size. When the control loads, it looks for its owning WPF Window and subscribes to that
 * window's LocationChanged and SizeChanged events. If there is no such Window, it adds a message
 * hook to the HwndSource of the topmost visual ancestor and reacts to the message the code names
 * NC_CLIENTSPACE_MOVING. Every path ends in ForceRepositioning, which makes the popup work out its
 * position again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace CommonNetLib.Controls.SearchCtrl
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        #region Constructors

        public SearchView()
        {
            InitializeComponent();
            // Handlers are attached on Loaded rather than in the constructor, because the parent
            // window and the presentation source may not be reachable before the control joins a
            // visual tree.
            Loaded += SearchView_Loaded;
        }

        #endregion Constructors

        #region Methods

        private void SearchView_Loaded(object sender, RoutedEventArgs e)
        {
            // The HwndSource hook is only a fallback, used when Window.GetWindow finds no owning
            // Window for the text element.
            if (!RepositionWithTopWindow())
            {
                RepositionWithTopHwndSource();
            }
        }
        
        private bool RepositionWithTopWindow()
        {
            bool isSuccessful = false;
            
            // Window.GetWindow returns null when the element is not inside a WPF Window; in that
            // case no handlers are attached and the method returns false.
            var window = Window.GetWindow(searchTextView);

            if (window != null)
            {
                isSuccessful = true;

                window.LocationChanged += (sender, e) =>
                {
                    ForceRepositioning();
                };

                window.SizeChanged += (sender, e) =>
                {
                    ForceRepositioning();
                };
            }

            return isSuccessful;
        }

        private void RepositionWithTopHwndSource()
        {
            if (GetTopmostParent(this) is UIElement parent)
            {
                // PresentationSource.FromVisual gives null when the element is not connected to a
                // source, which the null check below handles.
                HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(parent);

                if (hwndSource != null)
                {
                    hwndSource.AddHook(new HwndSourceHook(HwndMessageHook));
                }
            }
        }

        /// <summary>
        /// Walks VisualTreeHelper.GetParent upward until there is no parent and returns the last
        /// element it reached; an element with no parent is returned unchanged.
        /// </summary>
        private DependencyObject GetTopmostParent(DependencyObject element)
        {
            DependencyObject parent = element;
            DependencyObject result = element;

            while (parent != null)
            {
                result = parent;
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);

                if (parent == null)
                    break;
            }

            return result;
        }

        private System.IntPtr HwndMessageHook(System.IntPtr handleWindow, int msg, System.IntPtr paramW,
            System.IntPtr paramL, ref bool handled)
        {
            const int NC_CLIENTSPACE_MOVING = 642;

            switch (msg)
            {
                case NC_CLIENTSPACE_MOVING:
                    ForceRepositioning();
                    break;
            }

            // Returning zero and leaving handled false lets every message, including the one acted
            // on, carry on to the window's normal processing.
            return System.IntPtr.Zero;
        }

        private void ForceRepositioning()
        {
            // Changing the offset to another value and then back leaves it where it was, but makes
            // the popup place itself again; assigning the same value once would not change the
            // property.
            var temp = searchListPopup.HorizontalOffset;
            searchListPopup.HorizontalOffset = temp + 1;
            searchListPopup.HorizontalOffset = temp;
        }

        #endregion Methods
    }
}
