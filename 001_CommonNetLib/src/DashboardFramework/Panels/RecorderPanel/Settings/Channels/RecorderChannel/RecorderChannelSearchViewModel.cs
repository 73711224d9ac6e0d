using CommonNetLib.Common;
using CommonNetLib.Controls.SearchCtrl;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderVariable;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel
{
   /// <summary>
   /// Search-based column: every recorded signal except the "none" one goes into the search list,
   /// and the "none" signal is kept aside to stand for a cleared selection.
   /// </summary>
   public class RecorderChannelSearchViewModel : RecorderChannelColumnViewModel
   {
      private RecorderVariableViewModel NoneRecorderVariableViewModel { get; set; }

      public RecorderChannelSearchViewModel(ChannelSelectionVariableViewModel variableViewModel,
         RecorderChannelsViewModel recorderChannelsViewModel)
         : base(variableViewModel, recorderChannelsViewModel)
      {
         // Items must exist before the selection is restored, since InitSelectedVariable selects
         // by position in the search list.
         InitVariables();
         InitSelectedVariable();
      }

      private void InitVariables()
      {
         // Clearing first keeps a second initialization from listing every signal twice.
         DeleteVariables();
         CreateVariables();
      }

      private void CreateVariables()
      {
         foreach (var item in RecorderVariables)
         {
            // Due to its different semantic, the None variable will be handled separately
            if (IsNoneRecorderVariable(item))
            {
               // Save the NoneRecorderVariableViewModel item
               NoneRecorderVariableViewModel = item;
            }
            else
            {
               // Create a new SearchViewRecorderVariableItemModel
               var searchViewVariableItem = new SearchViewRecorderVariableItemModel(item);

               // Add the newly created SearchViewRecorderVariableItemModel to the SearchViewModel
               SearchViewModel.AddItem(searchViewVariableItem);
            }
         }
      }

      private void DeleteVariables()
      {
         // Delete all items that are contained in the SearchViewModel
         SearchViewModel.DeleteAllItems();
      }

      protected override SearchViewModel CreateSearchViewModel()
      {
         var searchViewModel = new SearchViewModel()
         {
            WatermarkText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSearchCtrlWatermark],
            ShowTooltip = true
         };
         // Clearing the search selection also raises this event, and a null item is then mapped to
         // the "none" signal.
         searchViewModel.SelectionChanged += OnSelectionChanged;
         return searchViewModel;
      }

      private void OnSelectionChanged(object sender, GenericEventArgs<SearchViewItemModel> e)
      {
         // Set the selected variable
         SetSelectedVariable(SearchViewModel.SelectedSearchViewItem as SearchViewRecorderVariableItemModel);
      }

      protected override void OnHandleSelectedRecorderVariableIndexChanged()
      {
         InitSelectedVariable();
      }

      /// <summary>
      /// Indexes here start at 0, unlike the base class's 1-based count, so a signal's index equals
      /// its position in RecorderVariables. Example: the third entry gets index 2.
      /// </summary>
      protected override bool UpdateVariableSelectionIndex(RecorderVariableViewModel recorderVariableViewModel)
      {
         int localIndex = 0;
         bool variableIndexFound = false;

         // Find the recorderVariable in the RecorderChannelsViewModel and set the associated index at the channel
         if (RecorderChannelsViewModel != null)
         {
            foreach (var item in RecorderChannelsViewModel.RecorderVariables)
            {
               if (item == recorderVariableViewModel)
               {
                  // Update the SelectionIndex and the GridSelectedIndex
                  SelectedRecorderVariableIndex = localIndex;
                  variableIndexFound = true;
                  break;
               }

               localIndex++;
            }

            // Reset the Index to None, if the recorderVariable could not be explicitly allocated
            if (variableIndexFound == false)
            {
               // Not found falls back to index 0 with an empty label; true is returned only for a
               // signal that is in the list.
               SelectedRecorderVariableIndex = 0;
               SelectedRecorderVariableLabel = string.Empty;
            }
         }

         return variableIndexFound;
      }

      private void InitSelectedVariable()
      {
         InitSelectedVariable(RecorderChannelsViewModel.SelectedRecorderVariableIndex);
      }

      /// <summary>
      /// Index 0 means no selection and negative values change nothing. Index n selects search item
      /// n - 1, which lines up only while the "none" signal is the first entry in
      /// RecorderVariables. Example: index 3 selects search item 2.
      /// </summary>
      private void InitSelectedVariable(int selectedRecorderVariableIndex)
      {
         // Set the selection of the SearchViewModel if any variables are assigned to it
         if (selectedRecorderVariableIndex == 0)
         {
            SearchViewModel.ResetSelection();
         }
         else if (selectedRecorderVariableIndex > 0)
         {
            SearchViewModel.SetSelection(selectedRecorderVariableIndex - 1);
         }
      }

      /// <summary>
      /// The channel is checked before the selection is stored, so the channel state is already set
      /// when the selection is passed on.
      /// </summary>
      private void SetSelectedVariable(SearchViewRecorderVariableItemModel variableItemModel)
      {
         // Update the channel checked and selected state
         if (variableItemModel != null)
         {
            SetChannelChecked(variableItemModel.RecorderVariableViewModel);
            SetSelectedVariable(variableItemModel.RecorderVariableViewModel);
         }
         else
         {
            // Select the None item
            SetChannelChecked(NoneRecorderVariableViewModel);
            // If no "none" signal was found in the list, this is null and the call does nothing.
            SetSelectedVariable(NoneRecorderVariableViewModel);
         }
      }

      private bool IsNoneRecorderVariable(RecorderVariableViewModel recorderVariable)
      {
         bool isNone = false;

         if (recorderVariable != null)
         {
            // A signal with no underlying variable counts as "none"; a null argument counts as not
            // "none".
            isNone = (recorderVariable.Variable == null);
         }

         return isNone;
      }
   }
}
