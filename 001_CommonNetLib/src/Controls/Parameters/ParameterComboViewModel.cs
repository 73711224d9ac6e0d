/*
 * Presents a parameter as a list of selectable string values. InitModel marks the model values for
 * a reset, and the next InitModelData performs that reset once. InitModelData then loads the
 * label, text format, read-only state and string values, with IsInitializing set so that selection
 * events raised while the list is refilled are ignored. Afterwards, a selection arrives through
 * SelectionChangedCommand, and if its string differs from StringValue it is written back through
 * UpdateModelData on the dispatcher's thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.MvvmFramework.Commands;


namespace CommonNetLib.Controls.Parameters
{
    #region Klasse ParameterComboViewModel
    public class ParameterComboViewModel : ParameterViewModelBase
    {
        #region Felder und Properties
        /// <summary>
        /// Created lazily by the SelectionChangedCommand getter on first access, then reused.
        /// </summary>
        private ICommand _selectionChangedCommand;
        private bool _valid = true;
        /// <summary>
        /// Set by InitModel, then consumed and cleared by the next InitModelData, so
        /// ResetModelValues runs once per model assignment rather than on every refresh.
        /// </summary>
        private bool _resetModelValues;
        private HorizontalAlignment _horizontalContentAlignment;

        /// <summary>
        /// True only while InitModelData runs, so OnSelectionChanged skips writes caused by the
        /// string values being reloaded.
        /// </summary>
        private bool IsInitializing { get; set; }

        public ICommand SelectionChangedCommand =>
            _selectionChangedCommand ?? (_selectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSelectionChanged, e => true));

        /// <summary>
        /// NaN leaves the label width to layout, while 0 collapses the label column when ShowLabel
        /// is false.
        /// </summary>
        public double LabelWidth
        {
            get
            {
                double width = double.NaN;
                if (!ShowLabel)
                {
                    width = 0;
                }
                return width;
            }
        }

        public bool Valid
        {
            get { return _valid; }

            set
            {
                // Raises the change notification only when the value actually flips.
                if (value != _valid)
                {
                    _valid = value;
                    OnPropertyChanged("Valid");
                }
            }
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return _horizontalContentAlignment; }
            set
            {
                _horizontalContentAlignment = value;
                OnPropertyChanged("HorizontalContentAlignment");
            }
        }

        #endregion


        #region Methoden
        public override bool InitModel(IParameterModel parameterModel)
        {
            // Set before the base call so that the reset is pending whenever the base class
            // initialises data for the new model.
            _resetModelValues = true;
            return base.InitModel(parameterModel);
        }

        public override bool InitModelData()
        {
            bool success = false;
            if (ParameterModel != null)
            {
                IsInitializing = true;

                if (_resetModelValues)
                {
                    _resetModelValues = false;
                    ResetModelValues();
                }

                // ReSharper disable once LocalizableElement
                Label = ParameterModel.Label;
                Format = Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_TEXT;
                InitReadOnly();
                InitStringValues();

                IsInitializing = false;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Assigns the chosen string and writes it to the model directly when the dispatcher grants
        /// access. Otherwise it re-enters itself through a blocking Invoke on that dispatcher's
        /// thread.
        /// </summary>
        private void UpdateModelData(ParameterStringValueItem stringValueItem)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            if (dispatcher.CheckAccess())
            {
                // The dispatcher thread is the same thread
                // on which the dispatcher is associated (UI Thread if UI Control)

                StringValue = stringValueItem.StringValue;
                WriteModelData();
            }
            else
            {
                // The dispatcher is associated with a different thread
                // than the current. Invoke switches to the
                // Dispatchers thread.

                dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => UpdateModelData(stringValueItem)));
            }
        }
        
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Null event args or an empty AddedItems, as on a pure deselection, do nothing.
            if (e?.AddedItems.Count > 0)
            {
                if (!IsInitializing)
                {
                    // Only the first added item counts. Picking the string that is already
                    // current, for example reselecting "On" while StringValue is "On", writes
                    // nothing.
                    if ((e.AddedItems[0] is ParameterStringValueItem stringValueItem) && (StringValue != stringValueItem.StringValue))
                    {
                        UpdateModelData(stringValueItem);

                        // Marked handled only when a write actually happened.
                        e.Handled = true;
                    }
                }
            }
        }

        #endregion
    }
    #endregion
}
