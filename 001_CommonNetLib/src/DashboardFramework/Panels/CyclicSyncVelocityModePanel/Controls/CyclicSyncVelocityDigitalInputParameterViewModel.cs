namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel.Controls
{
    using System;
    using System.Globalization;

    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.Controls.MessageBoxCtrl;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Axis.Definitions;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
    using CommonNetLib.ManagedProxy.StatusManager;
    using CommonNetLib.ManagedProxy.StatusManager.Definitions;
    using Themes;
    using CommonNetLib.Common;
    using CommonNetLib.MvvmFramework.ViewModels;
    using CommonNetLib.Controls.TextBoxCtrl;
    using CommunicationModel.Definitions;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

    /// <summary>
    /// Represents the view model for the digital input configuration parameters of the CyclicSyncVelocityMode panel.
    /// </summary>
    public class CyclicSyncVelocityDigitalInputParameterViewModel : CyclicSyncVelocityInputParameterViewModel
    {
        /// <summary>
        /// The view model for the velocity offset.
        /// </summary>
        private ParameterEditViewModel _velocityOffsetViewModel;

        /// <summary>
        /// The view connected parameter proxy for the velocity offset.
        /// </summary>
        private ViewConnectedParameterProxy _velocityOffsetConnection;

        /// <summary>
        /// A value indicating whether the velocity offset is enabled.
        /// </summary>
        private bool _isVelocityOffsetEnabled;

        /// <summary>
        /// Initializes a new instance of the CyclicSyncVelocityDigitalInputParameterViewModel class.
        /// </summary>
        /// <param name="axisProxy">
        /// The axis proxy for this view model.
        /// </param>
        /// <param name="statusManager">
        /// A providing the status information.
        /// </param>
        /// <param name="connectionManager">
        /// A managing values of connected parameters.
        /// </param>
        public CyclicSyncVelocityDigitalInputParameterViewModel(
            AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager)
            : base(axisProxy, statusManager, connectionManager, "CyclicSyncVelocityDigitalInputParameterViewModel")
        {
            InitControls();

            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #region Initialization

        /// <summary>
        /// Initializes the controls of the view model.
        /// </summary>
        private void InitControls()
        {
            InitTargetVelocityControl();
            InitVelocityOffsetControl();
        }

        /// <summary>
        /// Initializes the target velocity control.
        /// </summary>
        private void InitTargetVelocityControl()
        {
            TargetVelocityViewModel.ShowLabel = false;
            TargetVelocityViewModel.Unit = "rpm";
            TargetVelocityViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TargetVelocityViewModel.DecimalPlaces = 1;
            // The full double range means this control applies no limits; 1 decimal place is
            // shown.
            TargetVelocityViewModel.DoubleValueMin = double.MinValue;
            TargetVelocityViewModel.DoubleValueMax = double.MaxValue;
            TargetVelocityViewModel.DoubleValue = 0;
            // Values are not written on edit, only through ApplyTargetVelocity or
            // ApplyZeroVelocity.
            TargetVelocityViewModel.IsWriteValueActive = false;
        }
        
        /// <summary>
        /// Initializes the velocity offset control.
        /// </summary>
        private void InitVelocityOffsetControl()
        {
            VelocityOffsetViewModel.ShowLabel = false;
            VelocityOffsetViewModel.Unit = "rpm";
            VelocityOffsetViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            VelocityOffsetViewModel.DecimalPlaces = 1;
            VelocityOffsetViewModel.DoubleValueMin = double.MinValue;
            VelocityOffsetViewModel.DoubleValueMax = double.MaxValue;
            VelocityOffsetViewModel.DoubleValue = 0;
            VelocityOffsetViewModel.IsWriteValueActive = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the value indication whether the velocity offset is enabled.
        /// </summary>
        public bool IsVelocityOffsetEnabled
        {
            get
            {
                return this._isVelocityOffsetEnabled;
            }

            set
            {
                this._isVelocityOffsetEnabled = value;
                this.OnPropertyChanged("IsVelocityOffsetEnabled");
            }
        }

        /// <summary>
        /// Gets the velocity offset label content.
        /// </summary>
        public string VelocityOffsetLabel
        {
            get
            {
                string label = ParameterVelocityOffset;
                if (this._velocityOffsetConnection != null)
                {
                    label = this._velocityOffsetConnection.Label;
                }

                return label;
            }
        }

        /// <summary>
        /// Gets the view model for the velocity offset.
        /// </summary>
        public ParameterEditViewModel VelocityOffsetViewModel
        {
            get
            {
                return this._velocityOffsetViewModel ?? (this._velocityOffsetViewModel = new ParameterEditViewModel());
            }
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Connects all parameter used in this view model with the given connectionManager of the parent model.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool ConnectViewModelParameters()
        {
            bool success = base.ConnectViewModelParameters();
            // The offset is optional; a failed connection only disables the offset control and
            // does not fail the whole connect.
            this.IsVelocityOffsetEnabled = this.InitVelocityOffset();

            return success;
        }

        /// <summary>
        /// Initializes the velocity offset in case the current axis has the feature.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool InitVelocityOffset()
        {
            bool success = this.InitVelocityOffsetConnection();
            if (!success)
            {
                // Clears any partly made connection so later calls see a null field.
                this.ReleaseVelocityOffsetConnection();
            }

            return success;
        }

        /// <summary>
        /// Initializes the velocity offset connection.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool InitVelocityOffsetConnection()
        {
            DcsCanOpenDrive dcsCanOpen = this.AxisInfo.DcsCanOpenDrive;
            bool success = false;
            if (this.ConnectionManager != null)
            {
                success = this.ConnectionManager.ConnectParameter(dcsCanOpen.VelocityOffset.Index, dcsCanOpen.VelocityOffset.SubIndex, out this._velocityOffsetConnection);
            }

            if (success)
            {
                this._velocityOffsetConnection.ReadAccessMode = ReadAccessMode.Cache;
                this.VelocityOffsetViewModel.InitModel(this._velocityOffsetConnection);
                // Offset updates retrigger the velocity value change so the target view follows
                // the offset.
                this.VelocityOffsetViewModel.ModelDataUpdated += this.OnVelocityOffsetModelUpdated;
                this.OnPropertyChanged("VelocityOffsetLabel");
            }

            return success;
        }

        /// <summary>
        /// Shows this view model.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool Show()
        {
            bool success = base.Show();
            if (success)
            {
                success = this.AutoUpdate(true);
            }

            return success;
        }

        /// <summary>
        /// Hides this view model.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool Hide()
        {
            bool success = base.Hide();
            if (success)
            {
                success = this.AutoUpdate(false);
            }

            return success;
        }

        /// <summary>
        /// Starts the automatic update of the values of this view model.
        /// </summary>
        /// <param name="start">
        /// Determines whether to start or stop the automatic update;
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool AutoUpdate(bool start)
        {
            bool success = this.AutoUpdateVelocityOffset(start);
            if (success)
            {
                success = base.AutoUpdate(start);
            }

            return success;
        }

        /// <summary>
        /// Automatic update the value of the velocity offset.
        /// </summary>
        /// <param name="start">
        /// Determines whether to start or stop the automatic update;
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool AutoUpdateVelocityOffset(bool start)
        {
            // Without an offset connection there is nothing to update, so this returns true and
            // AutoUpdate still runs the base update when the axis has no offset.
            bool success = true;
            if (this._velocityOffsetConnection != null)
            {
                if (start)
                {
                    this.VelocityOffsetViewModel.InitModelData();
                    success = this._velocityOffsetConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    success = this._velocityOffsetConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        /// <summary>
        /// Called to update the target velocity caused by an update of the velocity offset.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnVelocityOffsetModelUpdated(object sender, GenericEventArgs<ViewModelBase> e)
        {
            this.OnVelocityValueChanged();
        }

        /// <summary>
        /// Releases this view model completely or partially.
        /// </summary>
        /// <param name="source">
        /// The instance which initiated the release.
        /// </param>
        /// <param name="mode">
        /// The UI element initialize mode determines which parts of the view model will be released.
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                this.DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Disconnects all connected parameter.
        /// </summary>
        public override void DisconnectViewModelParameters()
        {
            if (this.ConnectionManager != null)
            {
                this.ReleaseVelocityOffsetConnection();

                base.DisconnectViewModelParameters();
            }
        }

        /// <summary>
        /// Releases the velocity offset connection.
        /// </summary>
        private void ReleaseVelocityOffsetConnection()
        {
            if (_velocityOffsetConnection != null)
            {
                if (this.VelocityOffsetViewModel.ReleaseModel(this._velocityOffsetConnection))
                {
                    this.ConnectionManager.DisconnectParameter(this._velocityOffsetConnection);
                    this._velocityOffsetConnection = null;
                }
            }
        }

        /// <summary>
        /// Applies the target velocity. 
        /// Extended to additionally apply the velocity offset.
        /// </summary>
        public override void ApplyTargetVelocity()
        {
            base.ApplyTargetVelocity();
            // The offset is written after the target velocity; each write reports its own failure.
            this.ApplyVelocityOffsetValue();
        }

        /// <summary>
        /// Applies the value of the velocity offset view model.
        /// </summary>
        private void ApplyVelocityOffsetValue()
        {
            string value = this.GetViewModelVelocityOffsetValue();
            this.SetVelocityOffsetValue(value);
        }

        /// <summary>
        /// Applies the velocity value 0. 
        /// Extended to additionally set the velocity offset to 0.
        /// </summary>
        public override void ApplyZeroVelocity()
        {
            base.ApplyZeroVelocity();
            // The offset is zeroed together with the velocity so a stop leaves no remaining
            // offset.
            this.ApplyZeroVelocityOffsetValue();
        }

        /// <summary>
        /// Applies the velocity offset value 0.
        /// </summary>
        private void ApplyZeroVelocityOffsetValue()
        {
            this.SetVelocityOffsetValue("0");
        }
        #endregion

        #region Private helper methods
        /// <summary>
        /// Gets the velocity offset value of the view model.
        /// </summary>
        /// <returns>
        /// Returns the velocity offset value as a string.
        /// </returns>
        private string GetViewModelVelocityOffsetValue()
        {
            string value = "0";
            if (this.VelocityOffsetViewModel != null)
            {
                // The value is read from the property that matches the control's format, which the
                // connected parameter sets. Invariant culture keeps a '.' decimal separator
                // regardless of UI locale.
                value = (VelocityOffsetViewModel.Format == DaltelixTextBox.EDataFormat.DF_DOUBLE ? VelocityOffsetViewModel.DoubleValue : VelocityOffsetViewModel.IntValue).ToString(CultureInfo.InvariantCulture);
            }

            return value;
        }

        /// <summary>
        /// Sets the velocity offset to the given value.
        /// </summary>
        /// <param name="value">
        /// The new value which will be set.
        /// </param>
        private void SetVelocityOffsetValue(string value)
        {
            // No offset connection means nothing is written and no error is shown.
            if (this._velocityOffsetConnection != null)
            {
                if (!this._velocityOffsetConnection.SetValue(value))
                {
                    // A failed write is reported to the user by a message box; nothing is retried.
                    DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedSetVelocityOffset, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the velocity offset resource string.
        /// </summary>
        private string ParameterVelocityOffset
        {
            get
            {
                if (this.ResourceDictionary.Contains(ResourceKeys.ParameterVelocityOffset))
                {
                    return (string)this.ResourceDictionary[ResourceKeys.ParameterVelocityOffset];
                }

                // Null when the resource is missing; VelocityOffsetLabel then shows null until a
                // connection supplies its label.
                return null;
            }
        }

        /// <summary>
        /// Gets the error message when setting the velocity offset fails.
        /// </summary>
        private string LabelFailedSetVelocityOffset
        {
            get
            {
                string label = null;
                if (this.ResourceDictionary != null && this.ResourceDictionary.Contains(ResourceKeys.LabelFailedSetVelocityOffsetKey))
                {
                    label = (string)this.ResourceDictionary[ResourceKeys.LabelFailedSetVelocityOffsetKey];
                }

                return label;
            }
        }
        #endregion
    }
}
