/*
 * Base node of the use-cases tree, holding its children, its display state and the commands the
 * tree view binds to. Checking or unchecking a node runs the virtual Install or Uninstall, which
 * in this class only set IsActive and can be overridden. In this class, CreateChildren only
 * derives the enabled state from the ancestors: a node is disabled when any UseCasesTreeItem above
 * it is disabled.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using ProductBootstrapperUI.Views.ProductInstallation.UseCases;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree
{
    public class UseCasesTreeItem : BaseViewModel
    {
        private List<UseCasesTreeItem> _children;
        private string _title;
        private bool _isActive;
        private bool _isEnabled;
        private string _reason;

        public UseCasesTreeItem(IErrorManagerEvents errorManagerEvents, UseCasesTreeItem parent) 
            : base(errorManagerEvents, parent)
        {
            _isEnabled = true;
        }

        public ICommand FeatureSelectedCommand
        {
            // Each read of a command property builds a new command object; the selected command
            // accepts any argument.
            get { return new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnFeatureSelectedCommand, e => true); }
        }

        public ICommand FeatureCheckedCommand
        {
            get { return new DelegateCommand(Install); }
        }

        public ICommand FeatureUncheckedCommand
        {
            get { return new DelegateCommand(Uninstall); }
        }

        public List<UseCasesTreeItem> Children
        {
            get { return _children ?? (_children = new List<UseCasesTreeItem>()); }
            set
            {
                _children = value;
                OnPropertyChanged(nameof(Children));
            }
        }

        public bool IsExpanded { get; set; }

        public string Id { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Equal values return early, so no change notification is raised; IsEnabled and
                // the other setters always notify.
                if (_isActive == value) { return; }

                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public string Reason
        {
            get { return _reason; }
            set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        /// <summary>
        /// Returns false here for every id; subclasses can override it to report vital components.
        /// </summary>
        protected virtual bool IsComponentVital(string id)
        {
            return false;
        }

        protected virtual void Install()
        {
            IsActive = true;
        }

        protected virtual void Uninstall()
        {
            IsActive = false;
        }

        public virtual void CreateChildren()
        {
            EvaluateEnableState();
        }

        protected virtual void OnFeatureSelectedCommand(RoutedPropertyChangedEventArgs<object> e)
        {
        }

        public void AddChild(UseCaseViewModel subUseCaseViewModel)
        {
            // The list raises no change events itself, so the Children notification is raised by
            // hand after adding.
            Children.Add(subUseCaseViewModel);
            OnPropertyChanged(nameof(Children));
        }

        private bool CheckParentEnableState()
        {
            bool enableState = true;
            if (Parent != null)
            {
                // Walks up while each parent is a UseCasesTreeItem and stops at the first disabled
                // one. If the grandparent is disabled, this node ends disabled even when its
                // parent is enabled.
                for (var parent = Parent as UseCasesTreeItem; parent != null; parent = parent.Parent as UseCasesTreeItem)
                {
                    if (!parent.IsEnabled)
                    {
                        enableState = false;
                        break;
                    }
                }
            }
            return enableState;
        }

        private void EvaluateEnableState()
        {
            if (!CheckParentEnableState())
            {
                // Only ever disables; an enabled ancestor chain leaves IsEnabled as it was, so a
                // node is never re-enabled here.
                IsEnabled = false;
            }
        }
    }
}
