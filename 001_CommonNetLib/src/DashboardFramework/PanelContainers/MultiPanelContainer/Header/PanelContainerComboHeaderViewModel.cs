/*
 * Header view model that adds a combo box of panel labels to the base header's label and prefix,
 * so the user can switch panels from the header. When the user picks an entry, the choice arrives
 * through ComboSelectionChangedCommand and becomes a NavigateTo call on the base class's panel
 * manager. When this class moves the selected index itself, it sets InternalUpdate first, so the
 * resulting selection change is ignored and does not start a second navigation. Items are kept
 * unique by label. In maximized mode the combo, not the label text, shows the current panel.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.Dashboards.Interfaces;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Header;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header
{
    public class PanelContainerComboHeaderViewModel : PanelContainerHeaderViewModel
    {
        #region public members

        #region fields
        private int _selectedComboIndex;
        private ICommand _comboSelectionChangedCommand;
        private string _comboLabel;

        private ObservableCollection<string> _comboItems = new ObservableCollection<string>();

        #endregion

        #endregion

        #region constructor
        public PanelContainerComboHeaderViewModel(PanelContainerViewModel panelContainerViewModel, IDashboardPanelManager panelManager)
            : base("ComboHeader", panelContainerViewModel, panelManager)
        {
        }
        #endregion

        #region properties
        public ICommand ComboSelectionChangedCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // command instance; its can-execute check always returns true.
                return this._comboSelectionChangedCommand ?? (this._comboSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>
                    (this.OnComboSelectionChangedCommand,
                        e =>
                        {
                            return true;
                        }
                        ));
            }
        }

        public string ComboLabel
        {
            get
            {
                return this._comboLabel;
            }
            set
            {
                this._comboLabel = value;
                this.OnPropertyChanged("ComboLabel");
            }
        }

        public ObservableCollection<string> ComboItems
        {
            get
            {
                return this._comboItems;
            }
            set
            {
                this._comboItems = value;
                this.OnPropertyChanged("ComboItems");
            }
        }

        public int SelectedComboIndex
        {
            get
            {
                return this._selectedComboIndex;
            }
            set
            {
                this._selectedComboIndex = value;
                this.OnPropertyChanged("SelectedComboIndex");
            }
        }

        /// <summary>
        /// Set around this class's own changes of SelectedComboIndex and around navigation. While
        /// it is true, OnComboSelectionChangedCommand ignores selection changes, so they are not
        /// treated as new user choices.
        /// </summary>
        private bool InternalUpdate { get; set; }

        #endregion

        #region methods
        private void OnComboSelectionChangedCommand(System.Windows.Controls.SelectionChangedEventArgs obj)
        {
            // Only the first added item is used. Events with nothing added, such as a cleared
            // selection, do nothing.
            if ((obj.AddedItems.Count > 0) && (!this.InternalUpdate))
            {
                ActivateComboItemSelection(obj.AddedItems[0] as string);
            }
        }

        public void AddComboItem(string comboItemLabel)
        {
            // Labels are compared with ==, so they match on exact string content. Example: with
            // items [A, B], adding B leaves the list unchanged and adding C appends it at index 2.
            bool exist = false;

            foreach (var comboItem in this.ComboItems)
            {
                if (comboItem == comboItemLabel)
                {
                    exist = true;
                    break;
                }
            }

            if (!exist)
            {
                this.ComboItems.Add(comboItemLabel);
            }
        }

        public void RemoveComboItem(string comboItemLabel)
        {
            int selectedComboIndex = this.SelectedComboIndex;

            if (this.ComboItems.Contains(comboItemLabel))
            {
                // Example: with items [A, B, C] and C selected at index 2, removing A gives
                // removedIndex 0, so the index becomes 1 and still points at C.
                int removedIndex = this.ComboItems.IndexOf(comboItemLabel);
                this.ComboItems.Remove(comboItemLabel);
                // Moves the index back by one when the removed label was at or before the selected
                // one; index 0 stays as it is. The change is internal, so it does not navigate.
                if (selectedComboIndex > 0 && removedIndex <= selectedComboIndex)
                {
                    selectedComboIndex--;
                    this.InternalUpdate = true;
                    this.SelectedComboIndex = selectedComboIndex;
                    this.InternalUpdate = false;
                }
            }
        }
        private void ActivateComboItemSelection(string itemLabel)
        {
            // Does nothing when there is no panel manager. The flag stays set for the whole
            // NavigateTo call, so any selection change raised during it is not handled as another
            // user choice.
            if (DashboardPanelManager != null)
            {
                this.InternalUpdate = true;
                DashboardPanelManager.NavigateTo(PanelContainerViewModel, itemLabel);
                this.InternalUpdate = false;
            }
        }

        public override void UpdateLabel(string label, string prefix)
        {
            // When maximized, the combo shows the current panel, so the combo selection is synced
            // and the label text is cleared. The prefix is updated in both modes.
            if (!IsMaximized)
            {
                Prefix = prefix;
                Label = label;
            }
            else 
            {
                UpdateHeaderComboSelection(label);

                Label = string.Empty;
                Prefix = prefix;
            }
        }

        private void UpdateHeaderComboSelection(string label)
        {
            // Finds the label's position by linear search. Example: with items [A, B, C], label B
            // gives index 1. A label that is not in the list leaves the selection unchanged.
            int index = 0;
            foreach (string selectedItem in ComboItems)
            {
                if (label == selectedItem)
                {
                    InternalUpdate = true;
                    SelectedComboIndex = index;
                    InternalUpdate = false;
                    break;
                }

                index++;
            }
        }
        #endregion
    }
}
