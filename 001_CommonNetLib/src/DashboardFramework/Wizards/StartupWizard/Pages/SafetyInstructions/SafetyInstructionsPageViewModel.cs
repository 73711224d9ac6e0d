/*
 * Backs the startup wizard's safety-instructions page. The constructor sets the page label and
 * automation id, Initialize sets the help id and builds the controller caption, and Show loads the
 * checkbox state from the axis option ProgramStart/ShowSafetyInstructions. Each assignment to
 * IsCheckedShowInstructions writes the inverted value back to that option and raises
 * SafetyInstructionsAccepted, so the stored option and the checkbox hold opposite values.
 */
using System;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.SafetyInstructions
{
  public class SafetyInstructionsPageViewModel : StartupWizardPageViewModel
  {
    #region Constructors

    public SafetyInstructionsPageViewModel()
    {
      InitAutomationId();
      InitLabelDescription();
    }

    #endregion
    //=======================================================================


    //=======================================================================
    #region Events and invoking methods

    //-----------------------------------------------------------------------
    public event EventHandler<GenericEventArgs<bool>> SafetyInstructionsAccepted;


    //-----------------------------------------------------------------------
    protected virtual void OnSafetyInstructionsAccepted(
      GenericEventArgs<bool> e)
    {
      // The delegate is copied to a local first, so an unsubscribe on another thread between the
      // null check and the call cannot leave a null delegate to invoke.
      var handler = SafetyInstructionsAccepted;

      // The option stores the inverse of the checkbox: checked writes false and unchecked writes
      // true. With no axis, nothing is persisted, but subscribers are still notified.
      if (Axis != null)
        Axis.SetOptionValue("ProgramStart",
          "ShowSafetyInstructions", !IsCheckedShowInstructions);

      if (handler != null)
        handler(this, e);
    }
    #endregion
    //=======================================================================


    //=======================================================================
    #region Properties

    //-----------------------------------------------------------------------
    public string ControllerLabel
    {
      get { return _controllerLabel; }
      set
      {
        if (_controllerLabel != value)
        {
          _controllerLabel = value;
          OnPropertyChanged("ControllerLabel");
        }
      }
    }


    //-----------------------------------------------------------------------
    public bool IsCheckedShowInstructions
    {
      get { return _isCheckedShowInstructions; }
      set
      {
        if (_isCheckedShowInstructions != value)
        {
          _isCheckedShowInstructions = value;
          OnPropertyChanged("IsCheckedShowInstructions");
        }
        // This call sits outside the change check, so every assignment, even one with an unchanged
        // value, persists the option and raises the event.
        OnSafetyInstructionsAccepted(new GenericEventArgs<bool>(value));
      }
    }
    #endregion
    //=======================================================================



    //=======================================================================
    #region Methods

    //-----------------------------------------------------------------------
    public override bool Initialize(object source, UiElementInitializeMode mode)
    {
      SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup,
        HelpIdDefinitionsDevice.HelpSubTargetWizardStartupSafetyInstructions, 0);
      // The caption depends on WizardDeviceInfos, so it is rebuilt on each Initialize rather than
      // once in the constructor.
      InitControllerLabel();

      return base.Initialize(source, mode);
    }

    //---------------------------------------------------------------------
    private void InitAutomationId()
    {
      AutomationId = "SafetyInstructions";
    }


    //-----------------------------------------------------------------------
    private void InitLabelDescription()
    {
      // The cast requires the shared resource dictionary to hold a string under this key.
      Label = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSafetyInstructionsKey];
      Description = string.Empty;
      IsSectorTwoVisible = true;
    }


    //-----------------------------------------------------------------------
    protected virtual void InitControllerLabel()
    {
      var label = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelControllerKey];
      // If the device info is missing or its name is empty, the plain resource label is kept.
      // Otherwise the device name and a space are prefixed, so name D and label L give "D L".
      if (!string.IsNullOrEmpty(WizardDeviceInfos?.DeviceName))
        label = WizardDeviceInfos.DeviceName + " " + label;

      ControllerLabel = label;
    }


    //-----------------------------------------------------------------------
    public override bool Show()
    {
      // With no axis, or when the option cannot be read, the property keeps its value and no event
      // fires. Otherwise the stored flag is inverted into the checkbox, and the setter immediately
      // writes it back and raises SafetyInstructionsAccepted.
      bool isCheckedShowInstructions = false;
      if ((Axis != null) &&
        Axis.GetOptionValue("ProgramStart",
        "ShowSafetyInstructions", ref isCheckedShowInstructions))
        IsCheckedShowInstructions = !isCheckedShowInstructions;

      return base.Show();
    }
    #endregion
    //=======================================================================


    //=======================================================================
    #region Attributes

    //-----------------------------------------------------------------------
    private bool _isCheckedShowInstructions;
    private string _controllerLabel;
    #endregion
    //=======================================================================
  }
}
