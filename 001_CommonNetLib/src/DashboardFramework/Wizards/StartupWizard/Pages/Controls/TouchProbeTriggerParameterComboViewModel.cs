/*
 * Combo box view model for the touch probe trigger. One entry, identified by BothEdgesString, can
 * be marked invalid through BothEdgesValid. Each validation pass updates that entry's validity and
 * reassigns the current selection when it points at that entry. The selection is valid unless the
 * list lacks the entry or the entry is selected while not allowed.
 */
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.Parameters.Classes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Controls
{
    public class TouchProbeTriggerParameterComboViewModel : ParameterComboViewModel
    {
        #region Public Properties

        public bool BothEdgesValid { get; set; }
        public string BothEdgesString { get; set; }

        #endregion

        #region ParameterViewModelBase

        /// <summary>
        /// Order matters: item validity is updated before the selection is reassigned and checked.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            SetBothEdgeValidity(BothEdgesValid);
            UpdateSelectedValue();
            return IsValidSelection();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Marks every item whose text equals BothEdgesString. Items with null text are skipped.
        /// </summary>
        public void SetBothEdgeValidity(bool isValid)
        {
            foreach (ParameterStringValueItem comboItem in StringValueRange)
            {
                if (comboItem.StringValue != null && comboItem.StringValue.Equals(BothEdgesString))
                {
                    comboItem.IsValid = isValid;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The loop does not stop early, so with duplicate matching texts the index of the last
        /// match is returned. The index is -1 when there is no match.
        /// </summary>
        private bool GetBothEdgesIndex(out int bothEdgeIndex)
        {
            bool result = false;
            bothEdgeIndex = -1;
            for (int index = 0; index < StringValueRange.Count; index++)
            {
                if (StringValueRange[index].StringValue != null && StringValueRange[index].StringValue.Equals(BothEdgesString))
                {
                    bothEdgeIndex = index;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// An empty list counts as valid. A non-empty list without the both-edges entry counts as
        /// invalid. Otherwise the selection is invalid only when it is the both-edges entry and
        /// BothEdgesValid is false.
        /// </summary>
        private bool IsValidSelection()
        {
            bool isValid = true;
            if (StringValueRange.Count > 0)
            {
                int bothEdgeIndex;
                isValid = GetBothEdgesIndex(out bothEdgeIndex);
                if (isValid)
                {
                    isValid = StringValueIndex != bothEdgeIndex || BothEdgesValid;
                }
            }
            return isValid;
        }

        private void UpdateSelectedValue()
        {
            if (IsBothEdgesSelected())
            {
                ReInitializeStringValueIndex();
            }
        }

        private bool IsBothEdgesSelected()
        {
            int bothEdgeIndex;
            return GetBothEdgesIndex(out bothEdgeIndex) && StringValueIndex == bothEdgeIndex;
        }

        /// <summary>
        /// Writes -1 and then the original index back. The selection ends where it started, but it
        /// is assigned again after SetBothEdgeValidity has changed item validity.
        /// </summary>
        private void ReInitializeStringValueIndex()
        {
           int stringValueIndex = StringValueIndex;
            StringValueIndex = -1;
            StringValueIndex = stringValueIndex;
        }

        #endregion
    }
}
