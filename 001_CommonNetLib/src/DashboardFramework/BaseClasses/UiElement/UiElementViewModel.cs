using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.DashboardFramework.BaseClasses.UiElement
{
    /// <summary>
    /// Base of every dashboard element: a node of the element tree that is initialized in two
    /// stages (minimized, then maximized) by a startup thread, shown or hidden, and whose validity
    /// reaches its parent.
    /// </summary>
    public class UiElementViewModel : ViewModelBase
    {
        private readonly List<UiElementViewModel> _childElements = new List<UiElementViewModel>();
        private string _label;
        private string _prefix;
        private bool _isVisible;
        private bool _isValid = true;
        private bool _isLocalValid = true;
        private bool _isMaximized;
        private bool _isScrollBarEnabled = true;
        private string _tooltipImage;
        private bool _isTooltipVisible;

        public UiElementViewModel()
            : this(string.Empty)
        {
        }

        public UiElementViewModel(string uniqueId)
            : this(uniqueId, int.MaxValue)
        {
        }

        /// <summary>
        /// A lower priority value is initialized earlier among its siblings.
        /// </summary>
        public UiElementViewModel(string uniqueId, int priority)
        {
            UniqueId = uniqueId;
            Priority = priority;
            ForwardValidStateToParent = true;
        }

        public event EventHandler<UiElementInitializeEventArgs> Initialized;
        public event EventHandler IsValidChanged;
        public event EventHandler Maximized;
        public event EventHandler Minimized;

        #region Properties

        public string UniqueId { get; private set; }

        public int Priority { get; set; }

        public string AutomationId { get; set; }

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        public string Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                OnPropertyChanged("Prefix");
            }
        }

        public UiElementViewModel Parent { get; private set; }

        public List<UiElementViewModel> ChildElements
        {
            get { return _childElements; }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Pack URI of the picture the element's tool tip shows.
        /// </summary>
        public string TooltipImage
        {
            get { return _tooltipImage; }
            set
            {
                _tooltipImage = value;
                OnPropertyChanged("TooltipImage");
            }
        }

        public bool IsTooltipVisible
        {
            get { return _isTooltipVisible; }
            set
            {
                _isTooltipVisible = value;
                OnPropertyChanged("IsTooltipVisible");
            }
        }

        public bool IsScrollBarEnabled
        {
            get { return _isScrollBarEnabled; }
            set
            {
                _isScrollBarEnabled = value;
                OnPropertyChanged("IsScrollBarEnabled");
            }
        }

        public bool IsMaximized
        {
            get { return _isMaximized; }
            private set
            {
                _isMaximized = value;
                OnPropertyChanged("IsMaximized");
            }
        }

        public bool IsInitializedMinimized { get; private set; }

        public bool IsInitializedMaximized { get; private set; }

        /// <summary>
        /// Whether the startup thread shows this element once its minimized stage is initialized.
        /// </summary>
        public bool IsVisibleMinimized { get; set; }

        /// <summary>
        /// Whether the startup thread shows this element once its maximized stage is initialized.
        /// </summary>
        public bool IsVisibleMaximized { get; set; }

        /// <summary>
        /// Whether an invalid state of this element makes its parent invalid.
        /// </summary>
        public bool ForwardValidStateToParent { get; set; }

        /// <summary>
        /// Reads the element's and its descendants' state. Setting it gives the element's own state
        /// and evaluates the whole again.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isLocalValid = value;
                UpdateIsValid();
            }
        }

        public ResourceDictionary ResourceDictionary
        {
            get { return ResourceDictionaries.ResourceDictionary; }
        }

        #endregion

        #region Tree

        public virtual void InitParent(UiElementViewModel parent, bool removeDuplicatedClass = false)
        {
            ResetParent();

            if (parent != null)
            {
                if (removeDuplicatedClass)
                {
                    foreach (UiElementViewModel duplicate in parent.GetChildElements().Where(c => c.GetType() == GetType()))
                    {
                        duplicate.ResetParent();
                    }
                }

                if (parent.AddChildElement(this))
                {
                    Parent = parent;
                }
            }
        }

        public void ResetParent()
        {
            if (Parent != null)
            {
                lock (Parent._childElements)
                {
                    Parent._childElements.Remove(this);
                }
                Parent = null;
            }
        }

        /// <summary>
        /// False for null or for an element that is already a child.
        /// </summary>
        public virtual bool AddChildElement(UiElementViewModel child)
        {
            bool result = false;
            if (child != null)
            {
                lock (_childElements)
                {
                    if (!_childElements.Contains(child))
                    {
                        _childElements.Add(child);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True if this element is the given root or one of its descendants.
        /// </summary>
        public bool ElementExistsInTree(UiElementViewModel root)
        {
            for (UiElementViewModel element = this; element != null; element = element.Parent)
            {
                if (element == root)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All descendants, each after its parent; siblings in order of priority.
        /// </summary>
        public List<UiElementViewModel> GetSortedElementList()
        {
            List<UiElementViewModel> list = new List<UiElementViewModel>();
            foreach (UiElementViewModel child in GetChildElements().OrderBy(c => c.Priority))
            {
                list.Add(child);
                list.AddRange(child.GetSortedElementList());
            }
            return list;
        }

        private List<UiElementViewModel> GetChildElements()
        {
            lock (_childElements)
            {
                return new List<UiElementViewModel>(_childElements);
            }
        }

        #endregion

        #region Initialization and visibility

        public bool IsInitialized(UiElementInitializeMode mode)
        {
            return (mode == UiElementInitializeMode.Minimized && IsInitializedMinimized) ||
                   (mode == UiElementInitializeMode.Maximized && IsInitializedMaximized);
        }

        public bool IsVisibleAfterInit(UiElementInitializeMode mode)
        {
            return (mode == UiElementInitializeMode.Minimized && IsVisibleMinimized) ||
                   (mode == UiElementInitializeMode.Maximized && IsVisibleMaximized);
        }

        public void SetAfterInitVisibility(UiElementInitializeMode mode, bool visible = true)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                IsVisibleMinimized = visible;
            }
            else if (mode == UiElementInitializeMode.Maximized)
            {
                IsVisibleMaximized = visible;
            }
        }

        /// <summary>
        /// Marks the stage as initialized and raises Initialized. Children are initialized on their
        /// own by the startup thread.
        /// </summary>
        public virtual bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (!SetInitialized(mode, true))
            {
                return false;
            }

            Initialized?.Invoke(this, new UiElementInitializeEventArgs(source, mode));
            return true;
        }

        /// <summary>
        /// Releases the stage of the child elements first (the minimized stage after their
        /// maximized one), then of the element itself.
        /// </summary>
        public virtual bool Release(object source, UiElementInitializeMode mode)
        {
            bool result = true;
            foreach (UiElementViewModel child in GetChildElements())
            {
                if (mode == UiElementInitializeMode.Minimized && child.IsInitialized(UiElementInitializeMode.Maximized))
                {
                    result &= child.Release(source, UiElementInitializeMode.Maximized);
                }
                if (child.IsInitialized(mode))
                {
                    result &= child.Release(source, mode);
                }
            }

            return SetInitialized(mode, false) && result;
        }

        public virtual bool Show()
        {
            IsVisible = true;
            return true;
        }

        public virtual bool Hide()
        {
            IsVisible = false;
            return true;
        }

        private bool SetInitialized(UiElementInitializeMode mode, bool initialized)
        {
            bool result = true;
            if (mode == UiElementInitializeMode.Minimized)
            {
                IsInitializedMinimized = initialized;
            }
            else if (mode == UiElementInitializeMode.Maximized)
            {
                IsInitializedMaximized = initialized;
            }
            else
            {
                result = false;
            }
            return result;
        }

        #endregion

        #region Maximize and minimize

        public virtual bool Maximize(FrameworkElement source)
        {
            return SetMaximized(true);
        }

        public virtual bool Maximize(UiElementViewModel source)
        {
            return SetMaximized(true);
        }

        public virtual bool Minimize(FrameworkElement source)
        {
            return SetMaximized(false);
        }

        public virtual bool Minimize(UiElementViewModel source)
        {
            return SetMaximized(false);
        }

        protected virtual void OnMaximized()
        {
            Maximized?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnMinimized()
        {
            Minimized?.Invoke(this, EventArgs.Empty);
        }

        private bool SetMaximized(bool maximized)
        {
            IsMaximized = maximized;
            if (maximized)
            {
                OnMaximized();
            }
            else
            {
                OnMinimized();
            }
            return true;
        }

        #endregion

        #region Validity

        /// <summary>
        /// The element's own state (unless validateDescendantsOnly) and that of its children.
        /// </summary>
        protected virtual bool GetIsValid(bool validateDescendantsOnly = false)
        {
            bool result = AreAllChildElementsValid();
            if (!validateDescendantsOnly)
            {
                result &= _isLocalValid;
            }
            return result;
        }

        /// <summary>
        /// Children that do not forward their state are left out.
        /// </summary>
        protected virtual bool AreAllChildElementsValid()
        {
            return GetChildElements().All(child => !child.ForwardValidStateToParent || child.IsValid);
        }

        protected void SetInternalIsValid(bool isValid)
        {
            bool changed = _isValid != isValid;
            _isValid = isValid;
            OnPropertyChanged("IsValid");
            if (changed)
            {
                OnIsValidChanged();
            }
        }

        /// <summary>
        /// Raises IsValidChanged and lets the parent evaluate its state again.
        /// </summary>
        protected virtual void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);

            if (ForwardValidStateToParent && Parent != null)
            {
                Parent.UpdateIsValid();
            }
        }

        private void UpdateIsValid()
        {
            SetInternalIsValid(GetIsValid());
        }

        #endregion

        #region Parameter values

        protected virtual IParameterModel GetParameterModel()
        {
            return null;
        }

        /// <summary>
        /// Sets the default value of the element's parameter; false without a parameter.
        /// </summary>
        public virtual bool SetDefaultValue()
        {
            IParameterModel parameterModel = GetParameterModel();
            return parameterModel != null && parameterModel.SetDefaultValue();
        }

        /// <summary>
        /// Shows the parameter's value again in place of an entered one.
        /// </summary>
        protected virtual void SetPreviousValue()
        {
        }

        public void RestoreModelValue(bool includeChildElements)
        {
            SetPreviousValue();

            if (includeChildElements)
            {
                foreach (UiElementViewModel child in GetChildElements())
                {
                    child.RestoreModelValue(true);
                }
            }
        }

        /// <summary>
        /// Adds the parameters of this element and its descendants if it is invalid; otherwise
        /// asks its children.
        /// </summary>
        public virtual void GetInvalidParameters(HashSet<CANopenObject> invalidParameters)
        {
            if (!IsValid)
            {
                CollectParameters(invalidParameters, true);
            }
            else
            {
                GetChildElements().ForEach(child => child.GetInvalidParameters(invalidParameters));
            }
        }

        /// <summary>
        /// Removes the parameters of this element and its descendants if it is valid; otherwise
        /// asks its children.
        /// </summary>
        public virtual void FilterInvalidParametersWithValidParameters(HashSet<CANopenObject> invalidParameters)
        {
            if (IsValid)
            {
                CollectParameters(invalidParameters, false);
            }
            else
            {
                GetChildElements().ForEach(child => child.FilterInvalidParametersWithValidParameters(invalidParameters));
            }
        }

        private void CollectParameters(HashSet<CANopenObject> parameters, bool add)
        {
            IParameterModel parameterModel = GetParameterModel();
            if (parameterModel != null)
            {
                CANopenObject canOpenObject = new CANopenObject(parameterModel.Index, parameterModel.SubIndex);
                if (add)
                {
                    parameters.Add(canOpenObject);
                }
                else
                {
                    parameters.Remove(canOpenObject);
                }
            }

            GetChildElements().ForEach(child => child.CollectParameters(parameters, add));
        }

        #endregion

        #region Help and logging

        /// <summary>
        /// Help id of a screen: book, chapter, section and subsection, one byte each from the top.
        /// </summary>
        public void SetHelpId(int bookID, int chapter, int section = 0, int subsection = 0)
        {
            HelpId = (uint)(((bookID & 0xFF) << 24) | ((chapter & 0xFF) << 16) | ((section & 0xFF) << 8) | (subsection & 0xFF));
        }

        protected virtual string GetSourceItemId()
        {
            return UniqueId;
        }

        public void LoggingOpeningView(string message)
        {
            Trace.WriteLine(string.Format("{0}: {1}", GetSourceItemId(), message));
        }

        #endregion
    }
}
