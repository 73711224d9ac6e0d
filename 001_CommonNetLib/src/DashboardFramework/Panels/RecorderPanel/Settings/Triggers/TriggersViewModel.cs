/*
 * Connects the recorder's trigger settings screen to the trigger object of a
 * DataRecorderConfigurationProxy. It keeps three linked pick lists in step with that trigger:
 * trigger group, then trigger, then trigger mode; each choice refills the lists below it and
 * rebuilds the attribute parameter editors. It also keeps the preceding-samples ratio (a
 * percentage) and the preceding-time display in step in both directions, and maps the acquisition
 * mode to a pair of radio flags. InitDataRecorderConfiguration must run before Show, because every
 * step reads the trigger through that configuration and does nothing while it is null. Show and
 * Hide attach and detach the delay handler.
 */
namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using CommonNetLib.Common;
  using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
  using CommonNetLib.Controls.Parameters;
  using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
  using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels;
  using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Classes;
  using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
  using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers;
  using CommonNetLib.ManagedProxy.DataRecorderManager.Definitions;
  using CommonNetLib.MvvmFramework.Commands;

  public class TriggersViewModel : UiElementViewModel
  {
    /// <summary>
    /// Delay model owned by this view model for its whole life; InitDataRecorderConfiguration hands
    /// it to DelayParameter, and ReadPrecedingTime writes unit, decimals, range and value into it.
    /// </summary>
    private readonly DecimalParameterModel _delayParameterModel = new DecimalParameterModel();
    /// <summary>
    /// Radio flags for the acquisition mode: index 0 is continuous and index 1 is single trigger.
    /// UpdateTriggerAcquisitionMode overwrites both entries in place rather than replacing the
    /// list.
    /// </summary>
    private ObservableCollection<bool> _triggerModeActivityList = new ObservableCollection<bool> { true, false };

    private TriggerValueGroupViewModel _triggerValueParametersModel;
    private ParameterEditViewModel _delayParameter;
    private DataRecorderConfigurationProxy _dataRecorderConfiguration;
    private ICommand _continuousModeClickedCommand;
    private ICommand _singleTriggerModeClickedCommand;
    private ICommand _triggerGroupSelectionCommand;
    private ICommand _triggerSelectionCommand;
    private ICommand _triggerModeSelectionCommand;
    private ICommand _precedingTime0ClickedCommand;
    private ICommand _precedingTime25ClickedCommand;
    private ICommand _precedingTime50ClickedCommand;
    private ICommand _precedingTime75ClickedCommand;
    private ICommand _precedingTime100ClickedCommand;
    private ICommand _precedingSamplesRatioChangedCommand;
    private int _selectedTriggerGroupIndex;
    private int _selectedTriggerBaseIndex;
    private string _selectedTriggerDescription;
    private bool _isTriggerTooltipEnabled;
    private int _selectedTriggerModeIndex;
    private double _precedingSamplesRatioValue;
    private bool _isSelectionEnabled;

    public TriggersViewModel(RecorderPanelViewModel recorderPanelViewModel, SettingsViewModel settingsViewModel)
      : base("TriggersViewModel")
    {
      RecorderPanel = recorderPanelViewModel;
      SettingsViewModel = settingsViewModel;
      TriggerGroupItems = new ObservableCollection<TriggerGroupViewItemModel>();
      TriggerBaseItems = new ObservableCollection<TriggerBaseViewItemModel>();
      TriggerModeItems = new ObservableCollection<TriggerModeViewItemModel>();
    }

    /// <summary>
    /// Raised after the active group, trigger or mode has really changed through a user selection,
    /// once the lists below it have been refilled.
    /// </summary>
    public event EventHandler TriggerChanged;

    public ObservableCollection<bool> TriggerModeActivityList
    {
      get { return _triggerModeActivityList; }
      set
      {
        _triggerModeActivityList = value;
        OnPropertyChanged("TriggerModeActivityList");
      }
    }

    public ICommand PrecedingSamplesRatioChangedCommand
    {
      get
      {
        // Each command is built on first access and cached, so every binding gets the same
        // instance; all of them can always execute.
        return _precedingSamplesRatioChangedCommand ?? (_precedingSamplesRatioChangedCommand =
          new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnPrecedingSamplesRatioChanged, e => true));
      }
    }

    public ICommand TriggerGroupSelectionCommand
    {
      get
      {
        return _triggerGroupSelectionCommand ?? (_triggerGroupSelectionCommand =
          new DelegateCommand<SelectionChangedEventArgs>(OnTriggerGroupSelectionCommand, e => true));
      }
    }

    public ICommand TriggerSelectionCommand
    {
      get
      {
        return _triggerSelectionCommand ?? (_triggerSelectionCommand =
          new DelegateCommand<SelectionChangedEventArgs>(OnTriggerSelectionCommand, e => true));
      }
    }

    public ICommand TriggerModeSelectionCommand
    {
      get
      {
        return _triggerModeSelectionCommand ?? (_triggerModeSelectionCommand =
          new DelegateCommand<SelectionChangedEventArgs>(OnTriggerModeSelectionCommand, e => true));
      }
    }

    public ICommand ContinuousModeClickedCommand
    {
      get
      {
        return _continuousModeClickedCommand ?? (_continuousModeClickedCommand =
          new DelegateCommand(OnContinuousModeClicked, () => true));
      }
    }

    public ICommand SingleTriggerModeClickedCommand
    {
      get
      {
        return _singleTriggerModeClickedCommand ?? (_singleTriggerModeClickedCommand =
          new DelegateCommand(OnSingleTriggerModeClicked, () => true));
      }
    }

    /// <summary>
    /// The five preset commands set the ratio to 0, 25, 50, 75 or 100 and push it to the trigger
    /// the same way as a slider move.
    /// </summary>
    public ICommand PrecedingTime0ClickedCommand
    {
      get
      {
        return _precedingTime0ClickedCommand ?? (_precedingTime0ClickedCommand =
          new DelegateCommand(OnPreceding0TimeClicked, () => true));
      }
    }

    public ICommand PrecedingTime25ClickedCommand
    {
      get
      {
        return _precedingTime25ClickedCommand ?? (_precedingTime25ClickedCommand =
          new DelegateCommand(OnPreceding25TimeClicked, () => true));
      }
    }

    public ICommand PrecedingTime50ClickedCommand
    {
      get
      {
        return _precedingTime50ClickedCommand ?? (_precedingTime50ClickedCommand =
          new DelegateCommand(OnPreceding50TimeClicked, () => true));
      }
    }

    public ICommand PrecedingTime75ClickedCommand
    {
      get
      {
        return _precedingTime75ClickedCommand ?? (_precedingTime75ClickedCommand =
          new DelegateCommand(OnPreceding75TimeClicked, () => true));
      }
    }

    public ICommand PrecedingTime100ClickedCommand
    {
      get
      {
        return _precedingTime100ClickedCommand ?? (_precedingTime100ClickedCommand =
          new DelegateCommand(OnPreceding100TimeClicked, () => true));
      }
    }

    public ObservableCollection<TriggerGroupViewItemModel> TriggerGroupItems { get; set; }

    public ObservableCollection<TriggerBaseViewItemModel> TriggerBaseItems { get; set; }

    public ObservableCollection<TriggerModeViewItemModel> TriggerModeItems { get; set; }

    /// <summary>
    /// Percentage of the maximum preceding time. Setting it only notifies the view;
    /// UpdatePrecedingSamplesRatio is what writes it to the trigger.
    /// </summary>
    public double PrecedingSamplesRatioValue
    {
      get { return _precedingSamplesRatioValue; }
      set
      {
        _precedingSamplesRatioValue = value;
        OnPropertyChanged("PrecedingSamplesRatioValue");
      }
    }

    public bool IsContinuousModeEnabled
    {
      // Reads flag 0 of TriggerModeActivityList directly and raises no change notification of its
      // own.
      get { return TriggerModeActivityList[0]; }
    }

    /// <summary>
    /// Set by FillTriggerGroup; -1 means the trigger reports no groups. UpdateTriggers reads it
    /// back to choose the active group.
    /// </summary>
    public int SelectedTriggerGroupIndex
    {
      get { return _selectedTriggerGroupIndex; }
      set
      {
        _selectedTriggerGroupIndex = value;
        OnPropertyChanged("SelectedTriggerGroupIndex");
      }
    }

    /// <summary>
    /// Set by FillTrigger; -1 means there are no triggers for the active group.
    /// </summary>
    public int SelectedTriggerBaseIndex
    {
      get { return _selectedTriggerBaseIndex; }
      set
      {
        _selectedTriggerBaseIndex = value;
        OnPropertyChanged("SelectedTriggerBaseIndex");
      }
    }

    public string SelectedTriggerDescription
    {
      get { return _selectedTriggerDescription; }
      set
      {
        _selectedTriggerDescription = value;
        OnPropertyChanged("SelectedTriggerDescription");
      }
    }

    public bool IsTriggerTooltipEnabled
    {
      get { return _isTriggerTooltipEnabled; }
      set
      {
        _isTriggerTooltipEnabled = value;
        OnPropertyChanged("IsTriggerTooltipEnabled");
      }
    }

    /// <summary>
    /// Set by FillTriggerMode; -1 means the active trigger has no modes.
    /// </summary>
    public int SelectedTriggerModeIndex
    {
      get { return _selectedTriggerModeIndex; }
      set
      {
        _selectedTriggerModeIndex = value;
        OnPropertyChanged("SelectedTriggerModeIndex");
      }
    }

    /// <summary>
    /// Null until InitDataRecorderConfiguration runs; every reader uses ?. or a null check and
    /// skips its work in that case.
    /// </summary>
    public DataRecorderConfigurationProxy DataRecorderConfiguration
    {
      get { return _dataRecorderConfiguration; }
    }

    public RecorderPanelViewModel RecorderPanel { get; private set; }

    public SettingsViewModel SettingsViewModel { get; set; }

    public ParameterEditViewModel DelayParameter
    {
      get
      {
        // Starts with zero decimal places; ReadPrecedingTime later sets the decimals on the
        // underlying model to match the trigger.
        return _delayParameter ?? (_delayParameter = new ParameterEditViewModel { DecimalPlaces = 0u });
      }
    }

    public TriggerValueGroupViewModel TriggerValueParameters
    {
      get
      {
        // Container for the trigger attribute editors, created on first use; FillTriggerAttributes
        // replaces all its models each time.
        return _triggerValueParametersModel ?? (_triggerValueParametersModel = new TriggerValueGroupViewModel { ShowLabel = false });
      }
    }

    public bool IsSelectionEnabled
    {
      get { return _isSelectionEnabled; }
      set
      {
        _isSelectionEnabled = value;
        OnPropertyChanged("IsSelectionEnabled");
      }
    }

    /// <summary>
    /// Subscribes to recorder variable changes only when the parent is a SettingsViewModel, so a
    /// change of recorded variable rebuilds the trigger attributes.
    /// </summary>
    public override void InitParent(UiElementViewModel parent, bool removeDuplicatedClass = false)
    {
      base.InitParent(parent, removeDuplicatedClass);
      var settings = Parent as SettingsViewModel;
      if (settings != null)
      {
        settings.RecorderVariableChanged += OnRecorderVariableChanged;
      }
    }

    /// <summary>
    /// Order matters: the attributes are refreshed and DataChanged is hooked first, then the mode
    /// flags, lists and preceding values are read. The delay handler is attached last, after those
    /// reads.
    /// </summary>
    public override bool Show()
    {
      UpdateAttributes();
      UpdateTriggerAcquisitionMode();
      UpdateViewModel();
      InitDelayModel();
      return base.Show();
    }

    public override bool Hide()
    {
      // Show and Hide must alternate: each Show adds one Changed subscription and each Hide
      // removes one, so two Shows without a Hide would run the handler twice per change.
      if (_delayParameterModel != null)
      {
        _delayParameterModel.Changed -= OnDelayParameterModelChanged;
      }
      return base.Hide();
    }

    /// <summary>
    /// Returns false when no SettingsViewModel is set; otherwise it defers to that view model.
    /// </summary>
    public bool CanSamplingBeStarted()
    {
      bool canStart = false;
      if (SettingsViewModel != null)
      {
        canStart = SettingsViewModel.CanSamplingBeStarted();
      }
      return canStart;
    }

    /// <summary>
    /// Must run before Show. It links the delay editor to the owned model and marks it read-only,
    /// so the editor displays the trigger's preceding time.
    /// </summary>
    public void InitDataRecorderConfiguration(DataRecorderConfigurationProxy configuration)
    {
      _dataRecorderConfiguration = configuration;
      DelayParameter.InitModel(_delayParameterModel);
      DelayParameter.IsReadOnly = true;
    }

    /// <summary>
    /// Full refresh: it rebuilds the selection cascade, then reads the preceding time and the ratio
    /// from the trigger.
    /// </summary>
    public void UpdateViewModel()
    {
      UpdateTriggers();
      ReadPrecedingTime();
      ReadPrecedingSamplesRatio();
    }

    /// <summary>
    /// Leaves the delay model untouched when there is no trigger or when GetPrecedingTime returns
    /// false.
    /// </summary>
    public void ReadPrecedingTime()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (trigger == null)
      {
        return;
      }

      double precedingTime = 0d;
      string unit = string.Empty;
      uint decimalPlaces = 0u;
      if (trigger.GetPrecedingTime(ref precedingTime, ref unit, ref decimalPlaces))
      {
        // Unit, decimals and range are applied and the editor data is reinitialised before the
        // value is set. With zero decimals the value is stored as a long, truncated toward zero:
        // 12.7 becomes 12.
        _delayParameterModel.DecimalPlaces = decimalPlaces;
        _delayParameterModel.Unit = unit;
        InitDelayParameterModelRange();
        DelayParameter.InitModelData();
        if (decimalPlaces == 0u)
        {
          _delayParameterModel.SetValue<long>((long)precedingTime);
          return;
        }
        _delayParameterModel.SetValue<double>(precedingTime);
      }
    }

    /// <summary>
    /// Copies the trigger's ratio into the bound property without writing anything back.
    /// </summary>
    public void ReadPrecedingSamplesRatio()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (trigger != null)
      {
        PrecedingSamplesRatioValue = trigger.PrecedingSamplesRatio;
      }
    }

    /// <summary>
    /// Writes the ratio to the trigger, then re-reads the preceding time, so the delay display
    /// shows the trigger's value after the new ratio. The re-read happens even when there is no
    /// trigger, and then does nothing.
    /// </summary>
    public void UpdatePrecedingSamplesRatio()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (trigger != null)
      {
        trigger.PrecedingSamplesRatio = PrecedingSamplesRatioValue;
      }
      ReadPrecedingTime();
    }

    /// <summary>
    /// Does nothing when no configuration or trigger is present.
    /// </summary>
    public void ResetAttributes()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (trigger == null)
      {
        return;
      }
      trigger.ResetAttributes();
    }

    protected virtual void OnTriggerChanged()
    {
      TriggerChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handler for the trigger's DataChanged, attached in UpdateAttributes; it only refreshes the
    /// attribute editors' display.
    /// </summary>
    private void OnTriggerDataChanged(object sender, EventArgs eventArgs)
    {
      TriggerValueParameters?.Refresh();
    }

    /// <summary>
    /// Called from the slider's value-changed event; NewValue is taken as the new percentage.
    /// </summary>
    private void OnPrecedingSamplesRatioChanged(RoutedPropertyChangedEventArgs<double> obj)
    {
      PrecedingSamplesRatioValue = obj.NewValue;
      UpdatePrecedingSamplesRatio();
    }

    /// <summary>
    /// Footer state for single-trigger mode: start depends on the settings, stop is off and
    /// force-trigger is on. Without a RecorderPanel the acquisition mode is not changed either.
    /// </summary>
    private void OnSingleTriggerModeClicked()
    {
      if (RecorderPanel != null)
      {
        RecorderPanel.FooterViewModel.StartSupported = CanSamplingBeStarted();
        RecorderPanel.FooterViewModel.StopSupported = false;
        RecorderPanel.FooterViewModel.ForceTriggerSupported = true;
        if (DataRecorderConfiguration != null)
        {
          DataRecorderConfiguration.AcquisitionMode = DataRecorderAcquisitionMode.SingleTrigger;
        }
      }
    }

    /// <summary>
    /// Same as single-trigger mode except that force-trigger is turned off and the mode is set to
    /// Continuous.
    /// </summary>
    private void OnContinuousModeClicked()
    {
      if (RecorderPanel != null)
      {
        RecorderPanel.FooterViewModel.StartSupported = CanSamplingBeStarted();
        RecorderPanel.FooterViewModel.StopSupported = false;
        RecorderPanel.FooterViewModel.ForceTriggerSupported = false;
        if (DataRecorderConfiguration != null)
        {
          DataRecorderConfiguration.AcquisitionMode = DataRecorderAcquisitionMode.Continuous;
        }
      }
    }

    /// <summary>
    /// Selection events with no added item, such as a pure deselection, are ignored. Nothing runs
    /// when the picked label already equals the active group, so a selection echoed back from code
    /// does not refill the lists.
    /// </summary>
    private void OnTriggerGroupSelectionCommand(SelectionChangedEventArgs obj)
    {
      if (obj == null || obj.AddedItems == null || obj.AddedItems.Count <= 0)
      {
        return;
      }

      var item = obj.AddedItems[0] as TriggerGroupViewItemModel;
      if (item != null && item.IsSelected)
      {
        if (DataRecorderConfiguration?.Trigger != null && DataRecorderConfiguration.Trigger.ActiveTriggerGroup != item.Label)
        {
          DataRecorderConfiguration.Trigger.ActiveTriggerGroup = item.Label;
          // Because && short-circuits, the modes are refilled only if the triggers refilled
          // without error. Attributes and TriggerChanged follow only when both succeed.
          if (FillTrigger() && FillTriggerMode())
          {
            FillTriggerAttributes();
            OnTriggerChanged();
          }
        }
      }
    }

    /// <summary>
    /// Same guards as the group handler, one level down; the group list is left alone.
    /// </summary>
    private void OnTriggerSelectionCommand(SelectionChangedEventArgs obj)
    {
      if (obj == null || obj.AddedItems == null || obj.AddedItems.Count <= 0)
      {
        return;
      }

      var item = obj.AddedItems[0] as TriggerBaseViewItemModel;
      if (item != null && item.IsSelected)
      {
        if (DataRecorderConfiguration?.Trigger != null && DataRecorderConfiguration.Trigger.ActiveTrigger != item.Label)
        {
          DataRecorderConfiguration.Trigger.ActiveTrigger = item.Label;
          UpdateSelectedTriggerDescription();
          // Unlike the group handler, TriggerChanged is raised even when refilling the modes
          // fails; only the attribute rebuild depends on it.
          if (FillTriggerMode())
          {
            FillTriggerAttributes();
          }
          OnTriggerChanged();
        }
      }
    }

    /// <summary>
    /// Lowest level of the cascade: no list is refilled, only the attributes for the new mode are
    /// rebuilt.
    /// </summary>
    private void OnTriggerModeSelectionCommand(SelectionChangedEventArgs obj)
    {
      if (obj == null || obj.AddedItems == null || obj.AddedItems.Count <= 0)
      {
        return;
      }

      var item = obj.AddedItems[0] as TriggerModeViewItemModel;
      if (item != null && item.IsSelected)
      {
        if (DataRecorderConfiguration?.Trigger != null && DataRecorderConfiguration.Trigger.ActiveTriggerMode != item.Label)
        {
          DataRecorderConfiguration.Trigger.ActiveTriggerMode = item.Label;
          FillTriggerAttributes();
          OnTriggerChanged();
        }
      }
    }

    private void OnPreceding0TimeClicked()
    {
      PrecedingSamplesRatioValue = 0d;
      UpdatePrecedingSamplesRatio();
    }

    private void OnPreceding25TimeClicked()
    {
      PrecedingSamplesRatioValue = 25d;
      UpdatePrecedingSamplesRatio();
    }

    private void OnPreceding50TimeClicked()
    {
      PrecedingSamplesRatioValue = 50d;
      UpdatePrecedingSamplesRatio();
    }

    private void OnPreceding75TimeClicked()
    {
      PrecedingSamplesRatioValue = 75d;
      UpdatePrecedingSamplesRatio();
    }

    private void OnPreceding100TimeClicked()
    {
      PrecedingSamplesRatioValue = 100d;
      UpdatePrecedingSamplesRatio();
    }

    /// <summary>
    /// A change of recorded variable rebuilds the attribute editors, because FillTriggerAttributes
    /// re-reads them from the trigger.
    /// </summary>
    private void OnRecorderVariableChanged(object sender, GenericEventArgs<RecorderVariableViewModel> arg)
    {
      FillTriggerAttributes();
    }

    /// <summary>
    /// Turns the delay value into a percentage of the range maximum: value 2.5 with maximum 10
    /// gives 2.5 / 10 * 100 = 25. Only the maximum enters the formula.
    /// </summary>
    private void OnDelayParameterModelChanged(object sender, GenericEventArgs<IParameterModel> arg)
    {
      if (arg.Parameter == null)
      {
        return;
      }

      double value = 0d;
      double minValue = 0d;
      double maxValue = 0d;
      string unit = string.Empty;
      arg.Parameter.GetValue<double>(ref value, ref unit);
      arg.Parameter.GetRange<double>(ref minValue, ref maxValue);
      double ratio = value / maxValue * 100d;
      // The ratio is written back only when it differs from the current one, so a value that
      // already matches causes no trigger write and no re-read of the preceding time.
      if (Math.Abs(PrecedingSamplesRatioValue - ratio) > double.Epsilon)
      {
        PrecedingSamplesRatioValue = ratio;
        UpdatePrecedingSamplesRatio();
      }
    }

    /// <summary>
    /// Attaches the delay handler that Hide detaches, then reinitialises the editor data from the
    /// model.
    /// </summary>
    private void InitDelayModel()
    {
      if (_delayParameterModel != null)
      {
        _delayParameterModel.Changed += OnDelayParameterModelChanged;
      }
      DelayParameter.InitModelData();
    }

    /// <summary>
    /// Only SingleTrigger and Continuous change the flags; any other mode leaves them as they were.
    /// The notification is raised in every case so that bindings on the list itself re-read it.
    /// </summary>
    private void UpdateTriggerAcquisitionMode()
    {
      if (DataRecorderConfiguration == null)
      {
        return;
      }

      switch (DataRecorderConfiguration.AcquisitionMode)
      {
        case DataRecorderAcquisitionMode.SingleTrigger:
          TriggerModeActivityList[0] = false;
          TriggerModeActivityList[1] = true;
          break;
        case DataRecorderAcquisitionMode.Continuous:
          TriggerModeActivityList[0] = true;
          TriggerModeActivityList[1] = false;
          break;
      }
      OnPropertyChanged("TriggerModeActivityList");
    }

    /// <summary>
    /// Cascade from the top down: each level runs only if the level above filled without error and
    /// its stored index lies inside its list. The stored index then picks the label that becomes
    /// active on the trigger.
    /// </summary>
    private void UpdateTriggers()
    {
      if (!FillTriggerGroup())
      {
        return;
      }

      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (TriggerGroupItems != null && trigger != null && SelectedTriggerGroupIndex >= 0 && TriggerGroupItems.Count > SelectedTriggerGroupIndex)
      {
        trigger.ActiveTriggerGroup = TriggerGroupItems[SelectedTriggerGroupIndex].Label;
        if (FillTrigger() && SelectedTriggerBaseIndex >= 0 && TriggerBaseItems.Count > SelectedTriggerBaseIndex)
        {
          trigger.ActiveTrigger = TriggerBaseItems[SelectedTriggerBaseIndex].Label;
          UpdateSelectedTriggerDescription();
          if (FillTriggerMode() && SelectedTriggerModeIndex >= 0 && TriggerModeItems.Count > SelectedTriggerModeIndex)
          {
            trigger.ActiveTriggerMode = TriggerModeItems[SelectedTriggerModeIndex].Label;
            FillTriggerAttributes();
          }
        }
      }
    }

    /// <summary>
    /// When GetTriggerDescription returns false the previous description and tooltip state stay.
    /// The tooltip is enabled only for a non-empty description.
    /// </summary>
    private void UpdateSelectedTriggerDescription()
    {
      if (DataRecorderConfiguration?.Trigger == null)
      {
        return;
      }

      string activeTrigger = DataRecorderConfiguration.Trigger.ActiveTrigger;
      string description = string.Empty;
      if (DataRecorderConfiguration.Trigger.GetTriggerDescription(activeTrigger, ref description))
      {
        SelectedTriggerDescription = description;
        IsTriggerTooltipEnabled = !string.IsNullOrEmpty(description);
      }
    }

    /// <summary>
    /// Merges the trigger's group names into the existing list by label instead of rebuilding it,
    /// so items already present keep their position and their IsSelected value. Any exception is
    /// caught and reported as false; with no trigger it returns true and changes nothing.
    /// </summary>
    private bool FillTriggerGroup()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      bool success = true;
      try
      {
        if (trigger != null && TriggerGroupItems != null && trigger.TriggerGroups != null)
        {
          int activeIndex = -1;
          int index = 0;
          foreach (string group in trigger.TriggerGroups)
          {
            bool isActive = trigger.ActiveTriggerGroup == group;
            if (isActive)
            {
              activeIndex = index;
            }
            var item = new TriggerGroupViewItemModel { IsSelected = isActive, Label = group };
            AddItemWhenNotAlreadyAdded(TriggerGroupItems, item);
            index++;
          }
          RemoveAllNotNeededItems(TriggerGroupItems, trigger.TriggerGroups);

          // The active group is not in the list: the first item becomes selected and is written
          // back as the active group.
          if (activeIndex == -1 && TriggerGroupItems.Count > 0)
          {
            SelectedTriggerGroupIndex = 0;
            trigger.ActiveTriggerGroup = TriggerGroupItems[SelectedTriggerGroupIndex].Label;
          }
          else if (TriggerGroupItems.Count > 0)
          {
            // The position found during the loop refers to the trigger's order, which can differ
            // from the merged list. For example, list [A,B] with groups [C,B] becomes [A,B,C] and
            // then [B,C]: B was at loop index 1 but sits at 0, so the index is looked up again by
            // label.
            activeIndex = TriggerGroupItems.IndexOf(TriggerGroupItems.First(item => item.Label == trigger.ActiveTriggerGroup));
            trigger.ActiveTriggerGroup = TriggerGroupItems[activeIndex].Label;
            SelectedTriggerGroupIndex = activeIndex;
          }
          else
          {
            // No groups left: the selection is cleared and the trigger's active group is set to an
            // empty string.
            SelectedTriggerGroupIndex = -1;
            trigger.ActiveTriggerGroup = string.Empty;
          }
        }
      }
      catch (Exception)
      {
        success = false;
      }
      return success;
    }

    /// <summary>
    /// Same merge and selection rules as FillTriggerGroup, applied to the triggers of the active
    /// group; afterwards the description is refreshed.
    /// </summary>
    private bool FillTrigger()
    {
      bool success = true;
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      try
      {
        if (trigger != null && trigger.Triggers != null)
        {
          int activeIndex = -1;
          int index = 0;
          foreach (string triggerName in trigger.Triggers)
          {
            bool isActive = trigger.ActiveTrigger == triggerName;
            if (isActive)
            {
              activeIndex = index;
            }
            var item = new TriggerBaseViewItemModel { IsSelected = isActive, Label = triggerName };
            AddItemWhenNotAlreadyAdded(TriggerBaseItems, item);
            index++;
          }
          RemoveAllNotNeededItems(TriggerBaseItems, trigger.Triggers);

          if (activeIndex == -1 && TriggerBaseItems.Count > 0)
          {
            SelectedTriggerBaseIndex = 0;
            trigger.ActiveTrigger = TriggerBaseItems[SelectedTriggerBaseIndex].Label;
            // Falling back to the first trigger also clears the active mode, so FillTriggerMode
            // does not match a mode name left over from the previous trigger.
            trigger.ActiveTriggerMode = string.Empty;
          }
          else if (TriggerBaseItems.Count > 0)
          {
            activeIndex = TriggerBaseItems.IndexOf(TriggerBaseItems.First(item => item.Label == trigger.ActiveTrigger));
            trigger.ActiveTrigger = TriggerBaseItems[activeIndex].Label;
            SelectedTriggerBaseIndex = activeIndex;
          }
          else
          {
            SelectedTriggerBaseIndex = -1;
            trigger.ActiveTrigger = string.Empty;
          }
          UpdateSelectedTriggerDescription();
        }
      }
      catch (Exception)
      {
        success = false;
      }
      return success;
    }

    /// <summary>
    /// Same merge and selection rules for the modes of the active trigger. An empty list clears the
    /// active mode and sets the index to -1.
    /// </summary>
    private bool FillTriggerMode()
    {
      bool success = true;
      int activeIndex = -1;
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      try
      {
        if (trigger != null && trigger.TriggerModes != null)
        {
          int index = 0;
          foreach (string mode in trigger.TriggerModes)
          {
            bool isActive = trigger.ActiveTriggerMode == mode;
            if (isActive)
            {
              activeIndex = index;
            }
            var item = new TriggerModeViewItemModel { IsSelected = isActive, Label = mode };
            AddItemWhenNotAlreadyAdded(TriggerModeItems, item);
            index++;
          }
          RemoveAllNotNeededItems(TriggerModeItems, trigger.TriggerModes);

          if (activeIndex == -1 && TriggerModeItems.Count > 0)
          {
            SelectedTriggerModeIndex = 0;
            trigger.ActiveTriggerMode = TriggerModeItems[SelectedTriggerModeIndex].Label;
          }
          else if (TriggerModeItems.Count > 0)
          {
            activeIndex = TriggerModeItems.IndexOf(TriggerModeItems.First(item => item.Label == trigger.ActiveTriggerMode));
            trigger.ActiveTriggerMode = TriggerModeItems[activeIndex].Label;
            SelectedTriggerModeIndex = activeIndex;
          }
          else
          {
            trigger.ActiveTriggerMode = string.Empty;
            SelectedTriggerModeIndex = -1;
          }
        }
      }
      catch (Exception)
      {
        success = false;
      }
      return success;
    }

    /// <summary>
    /// Matches by label only; a duplicate label is not added again. A null Label on an existing
    /// item throws, which the calling Fill method catches and reports as false.
    /// </summary>
    private void AddItemWhenNotAlreadyAdded<T>(ObservableCollection<T> collection, T newItem) where T : TriggerViewItemModel
    {
      if (collection.FirstOrDefault(item => item.Label.Equals(newItem.Label)) == null)
      {
        collection.Add(newItem);
      }
    }

    /// <summary>
    /// Matching items are gathered into a separate list before any is removed, because removing
    /// from the collection while the Where query is still enumerating it would throw
    /// InvalidOperationException.
    /// </summary>
    private void RemoveAllNotNeededItems<T>(ObservableCollection<T> collection, List<string> neededLabels) where T : TriggerViewItemModel
    {
      var itemsToRemove = new List<T>(collection.Count);
      itemsToRemove.AddRange(collection.Where(item => !neededLabels.Exists(label => label.Equals(item.Label))));
      foreach (T item in itemsToRemove)
      {
        collection.Remove(item);
      }
    }

    /// <summary>
    /// Clears the editors first, then refreshes the trigger's attributes (which re-hooks
    /// DataChanged) and builds one TriggerAttributeValueModel per attribute. If the attribute list
    /// is null, the editors stay empty and no change notification is raised.
    /// </summary>
    private void FillTriggerAttributes()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (trigger == null)
      {
        return;
      }

      TriggerValueParameters.RemoveAllModels();
      UpdateAttributes();
      List<DataRecorderTriggerAttributeProxy> attributes = trigger.Attributes;
      if (attributes != null)
      {
        var models = new List<IParameterModel>();
        foreach (DataRecorderTriggerAttributeProxy attribute in attributes)
        {
          var model = new TriggerAttributeValueModel();
          model.InitModel(attribute);
          models.Add(model);
        }
        TriggerValueParameters.InitModels(models);
        foreach (ParameterViewModelBase parameterViewModel in TriggerValueParameters.ParameterViewModels)
        {
          parameterViewModel.InitModelData();
        }
        OnPropertyChanged("TriggerValueParameters");
      }
    }

    /// <summary>
    /// The range is applied only when the trigger reports one; otherwise the model keeps its
    /// previous bounds.
    /// </summary>
    private void InitDelayParameterModelRange()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      double minValue = 0d;
      double maxValue = 0d;
      if (trigger != null && trigger.GetPrecedingTimeRange(ref minValue, ref maxValue))
      {
        _delayParameterModel.SetMinValue<double>(minValue);
        _delayParameterModel.SetMaxValue<double>(maxValue);
      }
    }

    /// <summary>
    /// Removing the handler before adding it keeps it attached only once, however often this runs.
    /// </summary>
    private void UpdateAttributes()
    {
      DataRecorderTriggerProxy trigger = DataRecorderConfiguration?.Trigger;
      if (trigger != null)
      {
        trigger.UpdateAttributes();
        trigger.DataChanged -= OnTriggerDataChanged;
        trigger.DataChanged += OnTriggerDataChanged;
      }
    }
  }
}
