using CommonNetLib.Controls.SearchCtrl.StateMachine;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.Controls.SearchCtrl.SearchTextCtrl
{
    /// <summary>
    /// The text box of the search control. Typing sends SearchTextEntered to the state machine;
    /// the state machine itself writes the text through ShowText, which sends nothing.
    /// </summary>
    public class SearchTextViewModel : ViewModelBase
    {
        private string _searchText = string.Empty;
        private bool _showTooltip;

        public SearchControlStateMachine StateMachine { get; set; }

        public string WatermarkText { get; set; }

        public bool IsWatermarkVisible => string.IsNullOrEmpty(_searchText);

        public bool ShowTooltip
        {
            get => _showTooltip;
            set
            {
                _showTooltip = value;
                OnPropertyChanged(nameof(ShowTooltip));
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (ShowText(value))
                {
                    StateMachine?.HandleEvents(SearchControlEvent.SearchTextEntered);
                }
            }
        }

        /// <summary>
        /// Returns false when the text is unchanged.
        /// </summary>
        public bool ShowText(string text)
        {
            text = text ?? string.Empty;

            if (text == _searchText)
            {
                return false;
            }

            _searchText = text;
            OnPropertyChanged(nameof(SearchText));
            OnPropertyChanged(nameof(IsWatermarkVisible));
            return true;
        }
    }
}
