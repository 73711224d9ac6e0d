using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CommonNetLib.Controls.PopupCtrl
{
    /// <summary>
    /// Interaction logic for PopupView.xaml
    /// </summary>
    public partial class PopupView : Popup
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="PopupView"/> class.
        /// </summary>
        public PopupView()
        {            
            // The popup content is defined entirely in markup, so this constructor only loads it.
            InitializeComponent();
        }
        #endregion Construction
    }
}
