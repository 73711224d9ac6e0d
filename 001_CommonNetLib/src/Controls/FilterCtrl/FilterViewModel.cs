using System.Collections;
using System.ComponentModel;
using System.Windows.Data;
using CommonNetLib.Controls.FilterCtrl.Filter;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.Controls.FilterCtrl
{
    /// <summary>
    /// Filter text box over a list of models: every change of the text narrows the default
    /// collection view of the list, so each control bound to that list shows only the matches.
    /// </summary>
    public class FilterViewModel : ViewModelBase
    {
        private ModelFilter _modelFilter;
        private string _filterText = string.Empty;

        public string WatermarkText { get; set; }

        public bool IsWatermarkVisible => string.IsNullOrEmpty(_filterText);

        public string FilterText
        {
            get => _filterText;
            set
            {
                _filterText = value ?? string.Empty;
                OnPropertyChanged(nameof(FilterText));
                OnPropertyChanged(nameof(IsWatermarkVisible));
                _modelFilter?.Refresh(_filterText);
            }
        }

        public void InitModelItems(IEnumerable modelItems)
        {
            _modelFilter = new ModelFilter(modelItems == null ? null : CollectionViewSource.GetDefaultView(modelItems));
        }
    }
}
