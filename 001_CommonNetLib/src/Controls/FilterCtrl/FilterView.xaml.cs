using System.Windows.Controls;

namespace CommonNetLib.Controls.FilterCtrl
{
    /// <summary>
    /// Text box of a FilterViewModel.
    /// </summary>
    public partial class FilterView : UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }
    }
}
