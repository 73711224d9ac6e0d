/*
 * Represents one language pack choice in the installer UI, backed by one or more MSI references
 * that share a product language. The pack listens to its own property changes. When IsActive
 * changes, it writes the new state to every held reference, asks the owner through the injected
 * callback to check that some pack is still active, and selects or deselects the matching language
 * in the language manager's selection. Every property change is then forwarded to the shared
 * installation event source. The handler is registered before the first reference is added, so the
 * initial values already run this path during construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Language;

namespace ProductBootstrapperUI.Views.ProductInstallation.LanguagePacks
{
    public class LanguagePackViewModel : BaseViewModel
    {
        /// <summary>
        /// All MSI references merged into this pack; each one receives the pack's IsActive value
        /// whenever that value is set.
        /// </summary>
        private readonly List<MsiReference> _msiReferenceList;
        private string _productLanguage;
        private string _displayLanguage;
        private bool _isActive;

        public LanguagePackViewModel(
            IErrorManagerEvents errorManagerEvents, 
            MsiReference msiReference, 
            ProductInstallationEventSource eventSource, 
            ILanguageManager languageManager, 
            Func<bool> requestLanguageValidation) : base(errorManagerEvents)
        {
            EventSource = eventSource;
            LanguageManager = languageManager;
            RequestLanguageValidation = requestLanguageValidation;
            _msiReferenceList = new List<MsiReference>();
            Init(msiReference);
        }

        private Func<bool> RequestLanguageValidation { get; }
        private ILanguageManager LanguageManager { get; }
        private ILanguageSelection LanguageSelection { get { return LanguageManager?.LanguageSelection; } }
        private ProductInstallationEventSource EventSource { get; }

        public string ProductLanguage
        {
            get { return _productLanguage; }
            set
            {
                _productLanguage = value;
                OnPropertyChanged(nameof(ProductLanguage));
            }
        }

        public string DisplayLanguage
        {
            get { return _displayLanguage; }
            set
            {
                _displayLanguage = value;
                OnPropertyChanged(nameof(DisplayLanguage));
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            // Raises a change even when the value is unchanged, so reassigning the same state
            // still reruns the reference update, validation and language selection.
            set
            {
                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        private void Init(MsiReference msiReference)
        {
            RegisterEvents();
            AddReference(msiReference);
        }

        private void OnLanguagePackPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(IsActive))
            {
                UpdateMsiReferences();
                ValidateLanguagePacks();
                SelectLanguage();
            }
            EventSource.OnPropertyChanged(sender, args);
        }

        public void SelectLanguage()
        {
            // Looks the language up by the ProductLanguage string; if the selection has no such
            // language, nothing is selected or deselected.
            var language = LanguageSelection.GetLanguage(ProductLanguage);
            if (language != null)
            {
                if (IsActive)
                {
                    language.Select();
                }
                else
                {
                    language.Deselect();
                }
            }
        }

        private void RegisterEvents()
        {
            PropertyChanged += OnLanguagePackPropertyChanged;
        }

        private void ValidateLanguagePacks()
        {
            RequestLanguageValidation();
        }

        public void AddReference(MsiReference msiReference)
        {
            if (msiReference != null)
            {
                // A later reference overwrites the language texts and the active state with its
                // own values, and the IsActive change then copies that state to all held
                // references. For example, a pack built from an active reference and then given an
                // inactive one ends inactive, with both references inactive.
                _msiReferenceList.Add(msiReference);
                DisplayLanguage = msiReference.DisplayLanguage;
                ProductLanguage = msiReference.ProductLanguage;
                IsActive = msiReference.Active;
            }
        }

        private void UpdateMsiReferences()
        {
            foreach (MsiReference msiReference in _msiReferenceList)
            {
                msiReference.Active = IsActive;
            }
        }
    }
}
