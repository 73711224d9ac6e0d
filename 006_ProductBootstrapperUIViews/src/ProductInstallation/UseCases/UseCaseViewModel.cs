/*
 * Shows one use case as a node in the installation tree and ties a catalog UseCase to check-box
 * commands, an expand button and a layout width. Both constructors first set the nesting level and
 * widths. Init then stores the model objects and runs Show, which copies title, id, active state
 * and enabled state from the model. After that the constructors subscribe to culture and model
 * changes. CreateChildren later builds the subtree recursively, with feature nodes before nested
 * use cases. Checking or unchecking runs Install or Uninstall: the base class acts first, then the
 * model, unless the change came from the model itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Model;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.Common.Helpers;
using ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCases
{
    public class UseCaseViewModel : UseCasesTreeItem
    {
        #region fields

        /// <summary>
        /// The catalog use case behind this node; Name, Description, Show, Install and Uninstall
        /// all read from it.
        /// </summary>
        private UseCase _useCase;

        /// <summary>
        /// Handed on to every feature and nested use case node that CreateChildren builds.
        /// </summary>
        private ProductRelease _productRelease;

        /// <summary>
        /// This use case's root reference in the product release, or null when none is found or it
        /// is another kind of reference; IsVisible reads its Parent.
        /// </summary>
        private UseCaseRef _useCaseRef;

        /// <summary>
        /// Used only to evaluate enabling conditions; when it is null, SetEnabledState leaves
        /// IsEnabled and Reason untouched.
        /// </summary>
        private BootstrapperApplicationModel _bootstrapperModel;

        private bool _isFrontendUseCase;

        /// <summary>
        /// Nested use case nodes filled by CreateChildren; they are also merged into Children
        /// together with the feature nodes.
        /// </summary>
        private List<UseCaseViewModel> _useCases;

        /// <summary>
        /// True only while IsActive is being copied from the model, so that Install and Uninstall
        /// do not call back into _useCase.
        /// </summary>
        private bool _internalUpdate;

        private string _subUseCaseExpandButtonImage;

        /// <summary>
        /// Starts false, so a new node shows the down arrow until the user toggles it.
        /// </summary>
        private bool _subUseCasesExpanded;

        private bool _hasSubUseCases;

        /// <summary>
        /// Nesting depth in the UI: 0 for a root node and one more than the parent for a nested
        /// node; SetItemWidth uses it.
        /// </summary>
        private int _level;

        private int _itemWidth;

        private int _treeViewIndent;

        #endregion


        #region constructors

        /// <summary>
        ///     Default constructor.
        /// </summary>
        public UseCaseViewModel(
            IErrorManagerEvents errorManagerEvents,
            BootstrapperApplicationModel bootstrapperModel,
            UseCase useCase,
            ProductRelease productRelease,
            bool isFrontendUseCase) : base(errorManagerEvents, null)
        {
            IsFrontendUseCase = isFrontendUseCase;

            // The level "0" in WiX is the one using for nesting the tree.
            _level = 0;

            SetItemWidth(_level);

            Init(bootstrapperModel, useCase, productRelease);

            // RegisterEvents needs the _useCase that Init stored; with a null use case it only
            // subscribes to culture changes.
            RegisterEvents();
        }
        
        /// <summary>
        ///     Constructor.
        /// </summary>
        public UseCaseViewModel(
            int level,
            IErrorManagerEvents errorManagerEvents,
            UseCasesTreeItem parent,
            BootstrapperApplicationModel bootstrapperModel,
            UseCase useCase,
            ProductRelease productRelease,
            bool isFrontendUseCase) : base(errorManagerEvents, parent)
        {
            IsFrontendUseCase = isFrontendUseCase;

            // The level "0" in WiX is the one using for nesting the tree.
            // In UI the level for the nested children in +1.
            _level = level + 1;

            // Example: a child of a root node is built with level 0, gets _level 1 and so an
            // ItemWidth of 362.
            SetItemWidth(_level);

            Init(bootstrapperModel, useCase, productRelease);

            RegisterEvents();
        }

        #endregion


        #region properties

        /// <summary>
        /// Each read returns a new command that calls Install; the unchecked command below does the
        /// same for Uninstall.
        /// </summary>
        public ICommand UseCaseCheckedCommand
        {
            get { return new DelegateCommand(Install); }
        }
        

        public ICommand UseCaseUncheckedCommand
        {
            get { return new DelegateCommand(Uninstall); }
        }
        

        /// <summary>
        /// Flips the expanded state and swaps the arrow image; its can-execute delegate always
        /// returns true.
        /// </summary>
        public ICommand ButtonToggleSubUseCasesCommand
        {
            get { return new DelegateCommand(OnButtonToggleSubUseCases, () => true); }
        }


        /// <summary>
        /// Read from the model on every get, so after a culture change it is enough to raise
        /// PropertyChanged, which RegisterEvents does.
        /// </summary>
        public String Name
        {
            get { return _useCase.DisplayName; }
        }

        public String Description
        {
            get { return _useCase.Description; }
        }


        /// <summary>
        /// Hidden when this use case's root reference has a UseCaseRef as its parent; this getter
        /// needs _useCaseRef to be non-null.
        /// </summary>
        public Boolean IsVisible
        {
            get { return (!(_useCaseRef.Parent is UseCaseRef)); }
        }


        /// <summary>
        /// The image of the usecase, if set in Product.wxs.
        /// </summary>
        public string Image => _useCase?.ProductImage?.Content;


        public bool IsVital => false;
        
        public Boolean HasSubUseCases
        {
            get { return _hasSubUseCases; }
            set
            {
                _hasSubUseCases = value;
                OnPropertyChanged("HasSubUseCases");
            }
        }


        public Int32 ItemWidth
        {
            get { return _itemWidth; }
            set
            {
                _itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }


        public Int32 TreeViewIndent
        {
            get { return _treeViewIndent; }
            set
            {
                _treeViewIndent = value;
                OnPropertyChanged("TreeViewIndent");
            }
        }


        public Boolean IsFrontendUseCase
        {
            get { return _isFrontendUseCase; }
            set
            {
                _isFrontendUseCase = value;
                OnPropertyChanged("IsFrontendUseCase");
            }
        }


        public Boolean SubUseCasesExpanded
        {
            get { return _subUseCasesExpanded; }
            set 
            { 
                _subUseCasesExpanded = value;
                OnPropertyChanged("SubUseCasesExpanded");
            }
        }


        public String SubUseCaseExpandButtonImage
        {
            get { return _subUseCaseExpandButtonImage; }
            set 
            { 
                _subUseCaseExpandButtonImage = value;
                OnPropertyChanged("SubUseCaseExpandButtonImage");
            }
        }


        /// <summary>
        /// Never returns null: the first read creates an empty list and keeps it. The setter raises
        /// PropertyChanged even when the same list is assigned again.
        /// </summary>
        public List<UseCaseViewModel> UseCases
        {
            get { return _useCases ?? (_useCases = new List<UseCaseViewModel>()); }
            set 
            { 
                _useCases = value;
                OnPropertyChanged("UseCases");
            }
        }
        #endregion


        #region private functions

        private void Init(BootstrapperApplicationModel bootstrapperModel, UseCase useCase, ProductRelease productRelease)
        {
            _bootstrapperModel = bootstrapperModel;
            
            _useCase = useCase;

            _productRelease = productRelease;

            // The lookup uses the use case's UniqueId; the as-cast gives null for any reference
            // that is not a UseCaseRef.
            _useCaseRef = productRelease.FindRootComponentRef(useCase.UniqueId) as UseCaseRef;

            IsExpanded = true;

            // Show runs during construction, before CreateChildren has added anything, so
            // HasSubUseCases starts out false.
            Show();
        }


        /// <summary>
        /// Each level takes the 19-unit indent off the width so nested rows line up: level 0 gives
        /// 381, level 1 gives 362 and level 2 gives 343.
        /// </summary>
        private void SetItemWidth(int level)
        {
            // Default value from thin line to descendant UseCasesTreeItems.
            TreeViewIndent = 19;

            // Default width for the outermost container element.
            ItemWidth = 381 - 19 * level;
        }


        /// <summary>
        /// Does nothing without a use case. Otherwise it copies title and id, then works out active
        /// state, enabled state and reason, the arrow image and the sub-use-case flag. Being public
        /// and virtual, it can be called again to refresh these values after the model or the
        /// children change.
        /// </summary>
        public virtual void Show()
        {
            if (_useCase != null)
            {
                Title = _useCase.DisplayName;

                // Set usecase uniqueid
                Id = _useCase.UniqueId;

                SetIsActive(_useCase);

                SetEnabledState();

                SetExpandSubUseCasesButtonImage();

                SetHasSubUseCases();
            }
        }


        /// <summary>
        /// True only when UseCases holds at least one item; the null test never fails, because the
        /// getter always creates the list.
        /// </summary>
        private void SetHasSubUseCases()
        {
            // Set if there are use cases (children)
            HasSubUseCases = ( UseCases != null && UseCases.Count > 0);
        }


        /// <summary>
        /// Up arrow when expanded and down arrow when collapsed; both pack URIs point to images in
        /// the application's Resources folder.
        /// </summary>
        private void SetExpandSubUseCasesButtonImage()
        {
            if (SubUseCasesExpanded)
            {
                SubUseCaseExpandButtonImage = "pack://application:,,,/Resources/arrow2_up_16_blue.png";
            }
            else
            {
                SubUseCaseExpandButtonImage = "pack://application:,,,/Resources/arrow2_down_16_blue.png";
            }
        }


        private void RegisterEvents()
        {
            // Name and Description read the model on each get, so raising PropertyChanged lets
            // bindings pick up the text for the new culture.
            CurrentUiCulture.ThreadCultureChanged += (sender, info) =>
            {
                OnPropertyChanged("Name");
                OnPropertyChanged("Description");
            };

            // See if the use case is flipped on the UI bind it to UI event.
            if (_useCase != null)
            {
                // Only IsActive changes are mirrored. The flag is set around the assignment so
                // that Install or Uninstall, if reached from it, leave the model alone.
                _useCase.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "IsActive")
                    {
                        _internalUpdate = true;
                        IsActive = _useCase.IsActive;
                        _internalUpdate = false;
                    }
                };
            }
        }


        /// <summary>
        /// Sets IsEnabled from the evaluated conditions of the use case and
        /// the unmet conditions as the reason.
        /// </summary>
        private void SetEnabledState()
        {
            if (_bootstrapperModel != null)
            {
                List<string> conditions;

                // The returned bool becomes IsEnabled, and the out list is joined into one
                // multiline Reason string.
                IsEnabled = _bootstrapperModel.EvaluateConditions(_useCase, out conditions);

                Reason = conditions.ConvertToMultilineString();
            }
        }


        /// <summary>
        /// When the product is installed, an installed or already active use case starts checked;
        /// for example, Installed true and IsActive false gives true. When the product is not
        /// installed, only the model's IsActive counts and Installed is ignored.
        /// </summary>
        private void SetIsActive(UseCase useCase)
        {
           if (useCase.IsProductInstalled())
           {
               // The non-short-circuit | reads both properties; for bools the result is the same
               // as with ||.
               IsActive = useCase.Installed | useCase.IsActive;

               // Special case: if IsActive is being checked against last sessions, check data
               if (!IsActive && useCase.ComponentState.IsAttributeUsed(ComponentStateAttribute.LastInstalled))
               {
                   IsActive = useCase.IsActive;
               }
           }
           else
           {
               IsActive = useCase.IsActive;
           }

           LogMessageSetIsActive(MethodBase.GetCurrentMethod()?.Name, useCase);
        }


        private void OnButtonToggleSubUseCases()
        {
            SubUseCasesExpanded = !SubUseCasesExpanded;

            SetExpandSubUseCasesButtonImage();
        }

        #endregion


        #region override

        /// <summary>
        /// Every log message in this class includes this text through {this}, so each step logs the
        /// node's id and active state.
        /// </summary>
        public override string ToString()
        {
            return $"[UseCaseViewModel: Id: {Id} IsActive: {IsActive} DisplayName: {DisplayName} AObjectId: {AObjectId}]";
        }

        /// <summary>
        /// Install all the usecases linked from this use case.
        /// </summary>
        protected override void Install()
        {
            // GetCurrentMethod supplies the running method's name, here Install, for the log
            // prefix.
            LogMessageBeforeInstall(MethodBase.GetCurrentMethod()?.Name);

            // The base class acts first; the model is told afterwards, and only when the change
            // did not come from the model.
            base.Install();

           if (!_internalUpdate)
           {
               LogMessageAfterBaseInstall(MethodBase.GetCurrentMethod()?.Name);

               _useCase.Install();
               
               LogMessageAfterUseCaseInstall(MethodBase.GetCurrentMethod()?.Name);
           }
           else
           {
               LogMessageInternalUpdateAvoidedUseCaseInstall(MethodBase.GetCurrentMethod()?.Name);
           }
        }


        /// <summary>
        /// Uninstall all the activated use cases linked from this use case.
        /// </summary>
        protected override void Uninstall()
        {
            LogMessageUninstallBegin(MethodBase.GetCurrentMethod()?.Name);

            base.Uninstall();

            // Same as in Install: skipped during an internal update, so a change that started in
            // the model is not sent back to the use case.
            if (!_internalUpdate)
            {
                LogMessageBeforeUninstallUseCase(MethodBase.GetCurrentMethod()?.Name);

                _useCase.Uninstall();

                LogMessageAfterUninstallUseCase(MethodBase.GetCurrentMethod()?.Name);
            }
            else
            {
                LogMessageInternalUpdateAvoidUninstallUseCase(MethodBase.GetCurrentMethod()?.Name);
            }
        }


        /// <summary>
        /// Builds the subtree depth-first: each child builds its own children before it is added,
        /// feature nodes first and then nested use case nodes. A reference is used only when its
        /// entity has the expected type and reports IsAvailable.
        /// </summary>
        public override void CreateChildren()
        {
            List<UseCasesTreeItem> mainItems = new List<UseCasesTreeItem> ();

            // This is the same list instance that UseCases holds, so new nested nodes are added to
            // whatever it already contains.
            List<UseCaseViewModel> useCases = UseCases;

            foreach (FeatureRef featureRef in _useCase.FeatureRefs)
            {
               Feature feature = featureRef.ComponentEntity as Feature;

               if (feature != null && feature.IsAvailable())
               {
                   FeatureViewModel item = new FeatureViewModel(ErrorManagerEvents, this, feature, _productRelease);
                   item.CreateChildren();
                   mainItems.Add(item);
               }
            }
            
            foreach (UseCaseRef ucRef in _useCase.UseCaseRefs)
            {
                // Get UseCase referenced by UseCaseRef or continue
                UseCase useCase = ucRef.ComponentEntity as UseCase;

                if (useCase != null && useCase.IsAvailable())
                {
                    // Passes this node's _level, which the child's constructor raises by one, and
                    // the reference's Visible flag as IsFrontendUseCase.
                    UseCaseViewModel item = new UseCaseViewModel
                        (_level, ErrorManagerEvents, this, _bootstrapperModel, useCase, _productRelease, ucRef.Visible);

                    item.CreateChildren();
                    
                    mainItems.Add(item);

                    useCases.Add(item);
                }
            }
            
            // Merge components
            Children = ListHelper.MergeLists(Children, mainItems);

            // Assigning the same list again raises PropertyChanged for UseCases so that bindings
            // refresh.
            UseCases = useCases;

            // The base step runs last, after Children already holds the merged nodes.
            base.CreateChildren();
        }

        #endregion

        #region ( private ) logging

        private void LogMessageSetIsActive(String methodName, UseCase useCase)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"Initializing {useCase.UniqueId} IsActive to {IsActive}");
        }


        private void LogMessageInternalUpdateAvoidedUseCaseInstall(String methodName)
        {
            string logmessage = $"After base.Install not calling model.Install (is internal update) end this: {this}";
            WixLogger.Debug(GetClassMethodInfo(methodName), logmessage);
        }


        private void LogMessageAfterUseCaseInstall(String methodName)
        {
            string logmessage = $"After base.Install call model.Install end this: {this}";
            WixLogger.Debug(GetClassMethodInfo(methodName), logmessage);
        }
        

        private void LogMessageAfterBaseInstall(String methodName)
        {
            string logmessage = $"After base.Install call model.Install begin this: {this}";
            WixLogger.Debug(GetClassMethodInfo(methodName), logmessage);
        }

  
        private void LogMessageBeforeInstall(String methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"Before base.Install this: {this}");
        }
        
           
        private void LogMessageInternalUpdateAvoidUninstallUseCase(String methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"After base.Uninstall not calling model.Uninstall (is internal update) end this: {this}");
        }


        private void LogMessageAfterUninstallUseCase(String methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"After base.Uninstall calling model.Uninstall end this: {this}");
        }
        
    
        private void LogMessageBeforeUninstallUseCase(String methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"After base.Uninstall calling model.Uninstall begin this: {this}");
        }
        
     
        private void LogMessageUninstallBegin(String methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"Before base.Uninstall this: {this}");
        }
        
 
        /// <summary>
        /// Passes the runtime type, so log lines from a subclass carry that subclass's name next to
        /// the method name.
        /// </summary>
        private String GetClassMethodInfo(String methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        
        #endregion
    }
}
