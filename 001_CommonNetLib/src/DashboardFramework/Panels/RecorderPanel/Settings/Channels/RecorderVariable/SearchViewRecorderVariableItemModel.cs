/*
 * Adapts a recorder variable for the search control, exposing its label, index and subindex
 * through the properties marked for the search view, with the last two as hexadecimal text. Each
 * read goes to the wrapped model, which must not be null.
 */
using CommonNetLib.Controls.SearchCtrl;
using CommonNetLib.Controls.SearchCtrl.Attributes;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderVariable
{
    public class SearchViewRecorderVariableItemModel : SearchViewItemModel
    {
        #region Private variables

        private RecorderVariableViewModel _recorderVariableViewModel;

        #endregion

        #region Properties

        [SearchViewItemData]
        public string Name {
            get { return RecorderVariableViewModel.Label; }
        }

        [SearchViewItemData]
        public string Index
        {
            // Four uppercase hex digits, e.g. 4096 gives "0x1000".
            get { return $"0x{RecorderVariableViewModel.Index:X4}"; }
        }

        [SearchViewItemData]
        public string SubIndex
        {
            // Two uppercase hex digits, e.g. 10 gives "0x0A".
            get { return $"0x{RecorderVariableViewModel.SubIndex:X2}"; }
        }
        
        public RecorderVariableViewModel RecorderVariableViewModel
        {
            get { return _recorderVariableViewModel; }
        }

        #endregion

        #region Constructor

        public SearchViewRecorderVariableItemModel(RecorderVariableViewModel recorderVariableViewModel)
        {
            _recorderVariableViewModel = recorderVariableViewModel;
        }

        #endregion
    }
}
