/*
 * Builds the wizard page model for an SSI absolute encoder's bit layout. It finds the drive's
 * number-of-data-bits and number-of-position-bits parameters, picks struct variables out of them
 * by mapping id, and binds each variable to its own edit view model. Setup happens in Minimized
 * mode in this order: the mapping list is filled, then the data-bits parameter and its four
 * variables are resolved, and only if that succeeds, the position-bits parameter and its two
 * variables, followed by the refresh-frequency child and the base class. Each bound variable's
 * Changed and RangeChanged events feed its integer value into the shared data-frame view model.
 * Show loads the editors' data and then pushes all six values there at once, so the frame preview
 * follows both edits and reloads.
 */
using System;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
     /// <summary>
     /// Holds six editors (one per bit field), a refresh-frequency child and a data-frame preview.
     /// Each is created lazily on first access and then kept for the life of the instance.
     /// </summary>
     public class SSiDataBitsRev2ViewModel : UiElementViewModel
     {
          private ParameterEditViewModel _multiTurnDataBitsViewModel;
          private ParameterEditViewModel _multiTurnPositionBitsViewModel;
          private ParameterEditViewModel _singleTurnDataBitsViewModel;
          private ParameterEditViewModel _singleTurnPositionBitsViewModel;
          private ParameterEditViewModel _specialBitsLeadingViewModel;
          private ParameterEditViewModel _specialBitsTrailingViewModel;
          /// <summary>
          /// These struct variables are resolved by the Init methods and stay null until Initialize
          /// has run in Minimized mode. While one is null, its label is empty and GetIntValue
          /// reports 0 for it.
          /// </summary>
          private ParameterStructVariableProxy _singleTurnDataBits;
          private ParameterStructVariableProxy _singleTurnPositionBits;
          private ParameterStructVariableProxy _multiTurnDataBits;
          private ParameterStructVariableProxy _multiTurnPositionBits;
          private ParameterStructVariableProxy _specialBitsLeading;
          private ParameterStructVariableProxy _specialBitsTrailing;
          /// <summary>
          /// Parameter entry that owns the single-turn, multi-turn, leading and trailing variables.
          /// It is searched for once and then reused by later initialization passes.
          /// </summary>
          private ParameterEntryProxy _ssiNumberOfDataBitsParameter;
          /// <summary>
          /// Parameter entry that owns the single-turn and multi-turn position variables. It is
          /// searched for once and then reused in the same way.
          /// </summary>
          private ParameterEntryProxy _ssiNumberOfPositionBitsParameter;
          /// <summary>
          /// Holds the mapping entry for each SsiNumberOfBitsType, from which the presentation ids
          /// used to pick struct variables are taken. InitMappingDefinitionList has to fill it
          /// before any Init method looks up an id.
          /// </summary>
          private MappingDefinition _mappingDefinition;
          private SsiRefreshFrequencyViewModel _ssiRefreshFrequencyViewModel;
          private SensorSelectionItem _sensorSelectionItem;
          private SsiDataFrameViewModel _ssiDataFrameViewModel;

          /// <summary>
          /// The sensor selection item supplies the connector, the drive definition with parameter
          /// index and subindex, and the parameter search. It is also handed on to the
          /// refresh-frequency child.
          /// </summary>
          public SSiDataBitsRev2ViewModel(SensorSelectionItem sensorSelectionItem) : base(nameof(SSiDataBitsRev2ViewModel))
          {
               _sensorSelectionItem = sensorSelectionItem;
          }

          protected MappingDefinition MappingDefinition => _mappingDefinition ??= new MappingDefinition();

          /// <summary>
          /// Preview of the SSI frame. It receives the six bit counts from the change handlers and
          /// from UpdateDataFrameViewModel.
          /// </summary>
          public SsiDataFrameViewModel SsiDataFrameViewModel => _ssiDataFrameViewModel ??= new SsiDataFrameViewModel();

          public SsiRefreshFrequencyViewModel SsiRefreshFrequencyViewModel => _ssiRefreshFrequencyViewModel ??= CreateSsiRefreshFrequencyViewModel();

          /// <summary>
          /// Label text comes from the parameter's own label with the SSI prefix removed. It stays
          /// empty until the data-bits parameter has been found.
          /// </summary>
          public string LabelSsiNumberOfDataBits
          {
               get
               {
                    string result = string.Empty;

                    if (_ssiNumberOfDataBitsParameter != null)
                    {
                         result = SsiLabelHelper.RemoveSSIprefix(_ssiNumberOfDataBitsParameter.Label);
                    }

                    return result;
               }
          }

          /// <summary>
          /// This label is read from the multi-turn struct variable, not from the parameter, so it
          /// stays empty if that variable could not be resolved.
          /// </summary>
          public string LabelMultiTurnBits
          {
               get
               {
                    string result = string.Empty;

                    if (_multiTurnDataBits != null)
                    {
                         result = SsiLabelHelper.RemoveSSIprefix(_multiTurnDataBits.Label);
                    }

                    return result;
               }
          }

          public string LabelSingleTurnBits
          {
               get
               {
                    string result = string.Empty;

                    if (_singleTurnDataBits != null)
                    {
                         result = SsiLabelHelper.RemoveSSIprefix(_singleTurnDataBits.Label);
                    }

                    return result;
               }
          }

          public string LabelSpecialBitsLeading
          {
               get
               {
                    string result = string.Empty;

                    if (_specialBitsLeading != null)
                    {
                         result = SsiLabelHelper.RemoveSSIprefix(_specialBitsLeading.Label);
                    }

                    return result;
               }
          }

          public string LabelSpecialBitsTrailing
          {
               get
               {
                    string result = string.Empty;

                    if (_specialBitsTrailing != null)
                    {
                         result = SsiLabelHelper.RemoveSSIprefix(_specialBitsTrailing.Label);
                    }

                    return result;
               }
          }

          /// <summary>
          /// Editors are built on first read, even before an Init method binds a model to them or
          /// when none ever does.
          /// </summary>
          public ParameterEditViewModel MultiTurnDataBitsViewModel => _multiTurnDataBitsViewModel ??= CreateParameterEditViewModel();

          public ParameterEditViewModel MultiTurnPositionBitsViewModel => _multiTurnPositionBitsViewModel ??= CreateParameterEditViewModel();

          public ParameterEditViewModel SingleTurnDataBitsViewModel => _singleTurnDataBitsViewModel ??= CreateParameterEditViewModel();

          public ParameterEditViewModel SingleTurnPositionBitsViewModel => _singleTurnPositionBitsViewModel ??= CreateParameterEditViewModel();

          /// <summary>
          /// Uses the same lazy creation as the editors above, written out as an explicit null
          /// check.
          /// </summary>
          public ParameterEditViewModel SpecialBitsLeadingViewModel
          {
               get
               {
                    if (_specialBitsLeadingViewModel == null)
                    {
                         _specialBitsLeadingViewModel = CreateParameterEditViewModel();
                    }

                    return _specialBitsLeadingViewModel;
               }
          }

          public ParameterEditViewModel SpecialBitsTrailingViewModel
          {
               get
               {
                    if (_specialBitsTrailingViewModel == null)
                    {
                         _specialBitsTrailingViewModel = CreateParameterEditViewModel();
                    }

                    return _specialBitsTrailingViewModel;
               }
          }

          /// <summary>
          /// This handler is attached to both Changed and RangeChanged, so a range change also
          /// re-reads the current value and refreshes the preview. e.Parameter is the variable that
          /// raised the event.
          /// </summary>
          private void OnSingleTurnDataBitsChanged(object sender, GenericEventArgs<IParameterModel> e)
          {
               SsiDataFrameViewModel.SingleTurnDataBits = GetIntValue(e.Parameter);
          }

          private void OnSingleTurnPositionBitsChanged(object sender, GenericEventArgs<IParameterModel> e)
          {
               SsiDataFrameViewModel.SingleTurnPositionBits = GetIntValue(e.Parameter);
          }

          private void OnMultiTurnDataBitsChanged(object sender, GenericEventArgs<IParameterModel> e)
          {
               SsiDataFrameViewModel.MultiTurnDataBits = GetIntValue(e.Parameter);
          }

          private void OnMultiTurnPositionBitsChanged(object sender, GenericEventArgs<IParameterModel> e)
          {
               SsiDataFrameViewModel.MultiTurnPositionBits = GetIntValue(e.Parameter);
          }

          private void OnSpecialBitsLeadingChanged(object sender, GenericEventArgs<IParameterModel> e)
          {
               SsiDataFrameViewModel.SpecialBitsLeading = GetIntValue(e.Parameter);
          }

          private void OnSpecialBitsTrailingChanged(object sender, GenericEventArgs<IParameterModel> e)
          {
               SsiDataFrameViewModel.SpecialBitsTrailing = GetIntValue(e.Parameter);
          }

          /// <summary>
          /// Shared setup for all six editors. Each gets this page as parent, shows a tooltip when
          /// min equals max, and hides its built-in label, since the page exposes its own Label
          /// properties. Input is validated on any change.
          /// </summary>
          private ParameterEditViewModel CreateParameterEditViewModel()
          {
               ParameterEditViewModel result = new ParameterEditViewModel();
               result.InitParent(this, false);
               result.ShowToolTipIfMinEqualsMax = true;
               result.ShowLabel = false;
               result.ValidateMode = DaltelixTextBox.EValidateMode.OnAnyChange;

               return result;
          }

          /// <summary>
          /// Resolves the single-turn variable from the data-bits parameter by mapping id and binds
          /// it to its editor. Returns false if the parameter is missing, the variable is not
          /// found, or InitModel fails. Events are subscribed only when the variable exists, after
          /// the editor has been bound.
          /// </summary>
          private bool InitSingleTurnDataBits()
          {
               bool result = false;

               if (_ssiNumberOfDataBitsParameter != null)
               {
                    // The id comes from the mapping definition entry for this type, so
                    // InitMappingDefinitionList must already have run.
                    string presentationId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem),
                                                                              SsiNumberOfBitsType.NumberOfSingleturnBits);

                    _singleTurnDataBits = _ssiNumberOfDataBitsParameter.GetStructVariable(presentationId);

                    if (_singleTurnDataBits != null)
                    {
                         result = SingleTurnDataBitsViewModel.InitModel(_singleTurnDataBits);
                         _singleTurnDataBits.Changed += OnSingleTurnDataBitsChanged;
                         _singleTurnDataBits.RangeChanged += OnSingleTurnDataBitsChanged;
                    }
               }

               return result;
          }

          /// <summary>
          /// Follows the same pattern as InitSingleTurnDataBits, but reads from the position-bits
          /// parameter.
          /// </summary>
          private bool InitSingleTurnPositionBits()
          {
               bool result = false;

               if (_ssiNumberOfPositionBitsParameter != null)
               {
                    string presentationId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem),
                                                                              SsiNumberOfBitsType.NumberOfSingleturnPositionBits);

                    _singleTurnPositionBits = _ssiNumberOfPositionBitsParameter.GetStructVariable(presentationId);

                    if (_singleTurnPositionBits != null)
                    {
                         result = SingleTurnPositionBitsViewModel.InitModel(_singleTurnPositionBits);
                         _singleTurnPositionBits.Changed += OnSingleTurnPositionBitsChanged;
                         _singleTurnPositionBits.RangeChanged += OnSingleTurnPositionBitsChanged;
                    }
               }

               return result;
          }

          /// <summary>
          /// The multi-turn count lives in the same data-bits parameter as the single-turn count,
          /// under its own mapping id.
          /// </summary>
          private bool InitMultiTurnDataBits()
          {
               bool result = false;

               if (_ssiNumberOfDataBitsParameter != null)
               {
                    string presentationId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem),
                                                                              SsiNumberOfBitsType.NumberOfMultiturnBits);

                    _multiTurnDataBits = _ssiNumberOfDataBitsParameter.GetStructVariable(presentationId);

                    if (_multiTurnDataBits != null)
                    {
                         result = MultiTurnDataBitsViewModel.InitModel(_multiTurnDataBits);
                         _multiTurnDataBits.Changed += OnMultiTurnDataBitsChanged;
                         _multiTurnDataBits.RangeChanged += OnMultiTurnDataBitsChanged;
                    }
               }

               return result;
          }

          /// <summary>
          /// The multi-turn position count comes from the position-bits parameter, alongside the
          /// single-turn position count.
          /// </summary>
          private bool InitMultiTurnPositionBits()
          {
               bool result = false;

               if (_ssiNumberOfPositionBitsParameter != null)
               {
                    string presentationId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem),
                                                                              SsiNumberOfBitsType.NumberOfMultiturnPositionBits);

                    _multiTurnPositionBits = _ssiNumberOfPositionBitsParameter.GetStructVariable(presentationId);

                    if (_multiTurnPositionBits != null)
                    {
                         result = MultiTurnPositionBitsViewModel.InitModel(_multiTurnPositionBits);
                         _multiTurnPositionBits.Changed += OnMultiTurnPositionBitsChanged;
                         _multiTurnPositionBits.RangeChanged += OnMultiTurnPositionBitsChanged;
                    }
               }

               return result;
          }

          /// <summary>
          /// Leading and trailing special bits are both taken from the data-bits parameter, each
          /// under its own mapping type.
          /// </summary>
          private bool InitSpecialBitsLeading()
          {
               bool result = false;

               if (_ssiNumberOfDataBitsParameter != null)
               {
                    string presentationId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem),
                                                                              SsiNumberOfBitsType.NumberOfSpecialBitsLeading);

                    _specialBitsLeading = _ssiNumberOfDataBitsParameter.GetStructVariable(presentationId);

                    if (_specialBitsLeading != null)
                    {
                         result = SpecialBitsLeadingViewModel.InitModel(_specialBitsLeading);
                         _specialBitsLeading.Changed += OnSpecialBitsLeadingChanged;
                         _specialBitsLeading.RangeChanged += OnSpecialBitsLeadingChanged;
                    }
               }

               return result;
          }

          private bool InitSpecialBitsTrailing()
          {
               bool result = false;

               if (_ssiNumberOfDataBitsParameter != null)
               {
                    string presentationId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem),
                                                                              SsiNumberOfBitsType.NumberOfSpecialBitsTrailing);

                    _specialBitsTrailing = _ssiNumberOfDataBitsParameter.GetStructVariable(presentationId);

                    if (_specialBitsTrailing != null)
                    {
                         result = SpecialBitsTrailingViewModel.InitModel(_specialBitsTrailing);
                         _specialBitsTrailing.Changed += OnSpecialBitsTrailingChanged;
                         _specialBitsTrailing.RangeChanged += OnSpecialBitsTrailingChanged;
                    }
               }

               return result;
          }

          /// <summary>
          /// Looks up the data-bits parameter once through the sensor item and reuses it on later
          /// calls, then resolves its four variables. Without a connector nothing is searched and
          /// the method returns false.
          /// </summary>
          private bool InitSsiNumberOfDataBits()
          {
               bool result = false;

               if (_sensorSelectionItem?.Connector != null)
               {
                    if (_ssiNumberOfDataBitsParameter == null)
                    {
                         DcsDeviceDrive dcsDeviceDrive = _sensorSelectionItem.DcsDeviceDrive;
                         // SearchParameter reports success and fills the field through its out
                         // argument. The index and subindex come from the drive definition.
                         result = _sensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderNumberOfDataBits.Index,
                                                                       dcsDeviceDrive.SsiEncoderNumberOfDataBits.SubIndex,
                                                                       out _ssiNumberOfDataBitsParameter);
                    }
                    else
                    {
                         result = true;
                    }
               }

               if (result)
               {
                    // The &= operator does not short-circuit, so all four variable inits run even
                    // after one of them fails. For example, if only the multi-turn variable is
                    // missing, single-turn, leading and trailing are still bound and wired, yet
                    // the method returns false.
                    result &= InitSingleTurnDataBits();
                    result &= InitMultiTurnDataBits();
                    result &= InitSpecialBitsLeading();
                    result &= InitSpecialBitsTrailing();
               }

               return result;
          }

          /// <summary>
          /// Uses the same flow as InitSsiNumberOfDataBits, applied to the position-bits parameter
          /// and its two variables.
          /// </summary>
          private bool InitSsiNumberOfPositionBits()
          {
               bool result = false;

               if (_sensorSelectionItem?.Connector != null)
               {
                    if (_ssiNumberOfPositionBitsParameter == null)
                    {
                         DcsDeviceDrive dcsDeviceDrive = _sensorSelectionItem.DcsDeviceDrive;
                         result = _sensorSelectionItem.SearchParameter(dcsDeviceDrive.SsiEncoderNumberOfPositionBits.Index,
                                                                       dcsDeviceDrive.SsiEncoderNumberOfPositionBits.SubIndex,
                                                                       out _ssiNumberOfPositionBitsParameter);
                    }
                    else
                    {
                         result = true;
                    }
               }

               if (result)
               {
                    // As above, both inits always run; the result is true only when both succeed.
                    result &= InitSingleTurnPositionBits();
                    result &= InitMultiTurnPositionBits();
               }

               return result;
          }

          /// <summary>
          /// Registers one mapping item per SsiNumberOfBitsType, each with its text key. The method
          /// is virtual, so a derived page can register a different set.
          /// </summary>
          protected virtual void InitMappingDefinitionList()
          {
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSingleturnBits, "SSsiNumberOfBitsType_NumberOfSingleturnBits"));
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfMultiturnBits, "SSsiNumberOfBitsType_NumberOfMultiturnBits"));
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSpecialBits, "SSsiNumberOfBitsType_NumberOfSpecialBits"));
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSingleturnPositionBits, "SSsiNumberOfPositionBits_NumberOfSingleturnBits"));
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfMultiturnPositionBits, "SSsiNumberOfPositionBits_NumberOfMultiturnBits"));
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSpecialBitsLeading, "SSsiNumberOfBitsType_NumberOfSpecialBitsLeading"));
               MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSpecialBitsTrailing, "SSsiNumberOfBitsType_NumberOfSpecialBits"));
          }

          /// <summary>
          /// The parameter lookup happens only in Minimized mode; other modes go straight to the
          /// refresh-frequency child and the base class. Each step runs only if the previous one
          /// succeeded, so a missing data-bits parameter leaves the position bits unresolved and
          /// returns false before base.Initialize.
          /// </summary>
          public override bool Initialize(object source, UiElementInitializeMode mode)
          {
               bool result = true;

               if (mode == UiElementInitializeMode.Minimized)
               {
                    // This has to come before the Init calls, because they fetch presentation ids
                    // from the mapping definition.
                    InitMappingDefinitionList();
                    result = InitSsiNumberOfDataBits();

                    if (result)
                    {
                         result = InitSsiNumberOfPositionBits();
                    }
               }

               if (result)
               {
                    // Passes this page as source and forwards the same mode to the child.
                    result = SsiRefreshFrequencyViewModel.Initialize(this, mode);
               }

               if (result)
               {
                    result = base.Initialize(source, mode);
               }

               return result;
          }

          /// <summary>
          /// Loads data into each editor that reports valid, in a fixed order, and stops at the
          /// first failure. Then it shows the refresh-frequency child and finally pushes the
          /// current values into the frame preview.
          /// </summary>
          public override bool Show()
          {
               bool result = base.Show();

               // An editor that is not valid is skipped without changing result, so it does not
               // block the editors after it.
               if (result && MultiTurnDataBitsViewModel.IsValid)
               {
                    result = MultiTurnDataBitsViewModel.InitModelData();
               }

               if (result && SingleTurnDataBitsViewModel.IsValid)
               {
                    result = SingleTurnDataBitsViewModel.InitModelData();
               }

               if (result && MultiTurnPositionBitsViewModel.IsValid)
               {
                    result = MultiTurnPositionBitsViewModel.InitModelData();
               }

               if (result && SingleTurnPositionBitsViewModel.IsValid)
               {
                    result = SingleTurnPositionBitsViewModel.InitModelData();
               }

               if (result && SpecialBitsLeadingViewModel.IsValid)
               {
                    result = SpecialBitsLeadingViewModel.InitModelData();
               }

               if (result && SpecialBitsTrailingViewModel.IsValid)
               {
                    result = SpecialBitsTrailingViewModel.InitModelData();
               }

               if (result)
               {
                    result = SsiRefreshFrequencyViewModel.Show();
               }

               if (result)
               {
                    // Runs only after every earlier step has succeeded, so a failed editor load
                    // leaves the preview holding whatever values the change handlers last set.
                    UpdateDataFrameViewModel();
               }
               
               return result;
          }

          /// <summary>
          /// Reads each stored variable directly instead of waiting for change events. A variable
          /// that was never resolved contributes 0, for example a preview with no multi-turn bits.
          /// </summary>
          private void UpdateDataFrameViewModel()
          {
               SsiDataFrameViewModel.SingleTurnDataBits = GetIntValue(_singleTurnDataBits);
               SsiDataFrameViewModel.SingleTurnPositionBits = GetIntValue(_singleTurnPositionBits);
               SsiDataFrameViewModel.MultiTurnDataBits = GetIntValue(_multiTurnDataBits);
               SsiDataFrameViewModel.MultiTurnPositionBits = GetIntValue(_multiTurnPositionBits);
               SsiDataFrameViewModel.SpecialBitsLeading = GetIntValue(_specialBitsLeading);
               SsiDataFrameViewModel.SpecialBitsTrailing = GetIntValue(_specialBitsTrailing);
          }

          /// <summary>
          /// Called once through the lazy property. The child shares the sensor selection item and
          /// takes this page as its parent.
          /// </summary>
          private SsiRefreshFrequencyViewModel CreateSsiRefreshFrequencyViewModel()
          {
               SsiRefreshFrequencyViewModel result = new SsiRefreshFrequencyViewModel(_sensorSelectionItem);
               result.InitParent(this, false);

               return result;
          }

          /// <summary>
          /// Reads a parameter's value as a long and narrows it to int. Returns 0 when the
          /// parameter is null or GetValue reports failure; the text filled through the second ref
          /// argument is ignored. Example: a variable holding 13 yields 13, and a null variable
          /// yields 0.
          /// </summary>
          private int GetIntValue(IParameterModel parameter)
          {
               int intValue = 0;
               long longValue = 0;
               string _ = string.Empty;

               if (parameter != null && parameter.GetValue(ref longValue, ref _))
               {
                    // The cast keeps the value unchanged only while it lies within the int range.
                    intValue = (int)longValue;
               }

               return intValue;
          }
     }
}
