/*
 * Builds and manages the list of language packs offered for one product. MSI references from the
 * product are grouped by product language into pack view models, and each pack is given this
 * object's validation method as its callback. For a product that is not installed yet, the pack
 * for the current UI language, or for the fallback language, is switched on. Validation then
 * checks that at least one pack is active and either blocks installation with a message or resets
 * the block on the shared event source. Later changes of the manager's active language switch the
 * matching pack on, and Show rebuilds the whole list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Language.Events;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Properties;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Language;

namespace ProductBootstrapperUI.Views.ProductInstallation.LanguagePacks
{
    public class LanguagePacksViewModel : BaseViewModel
    {
        private readonly UseCaseProduct _useCaseProduct;
        private List<LanguagePackViewModel> _languagePacks;
        private string _title;

        public LanguagePacksViewModel(
            IErrorManagerEvents errorManagerEvents,
            ProductInstallationEventSource eventSource,
            UseCaseProduct useCaseProduct,
            ILanguageManager languageManager,
            InstallationDetailsViewModel installationDetailsViewModel)
            : base(errorManagerEvents)
        {
            EventSource = eventSource;
            _useCaseProduct = useCaseProduct;
            LanguageManager = languageManager;
            InstallationDetailsViewModel = installationDetailsViewModel;
            // The title is set before RegisterEvents, so this first change is not forwarded
            // through the handler added there.
            Title = GenerateTitle();
            RegisterEvents();

            Init();
        }

        private ProductInstallationEventSource EventSource { get; }

        public List<LanguagePackViewModel> LanguagePacks
        {
            get { return _languagePacks ?? (_languagePacks = new List<LanguagePackViewModel>()); }
            set
            {
                _languagePacks = value;
                OnPropertyChanged(nameof(LanguagePacks));
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public InstallationDetailsViewModel InstallationDetailsViewModel { get; }

        private ILanguageManager LanguageManager { get; }
        private ILanguageSelection LanguageSelection { get { return LanguageManager?.LanguageSelection; } }

        private void OnActiveLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            // Only switches a matching pack on; a language change never switches the previously
            // active pack off, and languages without a pack are ignored.
            ILanguage activeLanguage = args?.Language;
            if (activeLanguage != null && LanguagePacks != null)
            {
                var languagePack = FindExistingLanguagePack(activeLanguage, LanguagePacks);
                if (languagePack != null) { languagePack.IsActive = true; }
            }
        }

        private void Init()
        {
            LanguagePacks = CreateLanguagePacks();

            // A null product, or one that is already installed, keeps the active states read from
            // the MSI references.
            if (_useCaseProduct != null && !_useCaseProduct.IsProductInstalled())
            {
                ActivateLanguagePackWithUiLanguage();
            }

            // The packs checked the previous list while they were created, so the new list is
            // checked once more; without packs nothing is checked.
            if (LanguagePacks.Count > 0)
            {
                RequestLanguageValidation();
            }
        }

        private string GenerateTitle()
        {
            // The resource text may contain a [Product] placeholder, which is replaced by the
            // product's display name; with no product or no name, the text is returned as it is.
            string title = Resources.AddAdditionalLanguagePacks;
            string product = _useCaseProduct?.DisplayName;
            if (product != null)
            {
                title = title.Replace("[Product]", product);
            }
            return title;
        }

        private void RegisterEvents()
        {
            PropertyChanged += EventSource.OnPropertyChanged;
            LanguageManager.ActiveLanguageChanged += OnActiveLanguageChanged;
        }

        private void ActivateLanguagePackWithUiLanguage()
        {
            if(LanguageManager != null)
            {
                // Example: with packs for 1033, 1031 and 1036, UI language 1031, fallback 1033,
                // and 1036 already selected, all three packs end active. If the UI language has no
                // pack, the fallback pack stands in; if the fallback has no pack, no pack is
                // changed at all.
                var activeLanguage = LanguageManager.GetActiveLanguage();
                var fallbackLanguage = LanguageSelection.GetFallbackLanguage();

                LanguagePackViewModel activeLanguagePack = FindExistingLanguagePack(activeLanguage, LanguagePacks);
                LanguagePackViewModel fallbackLanguagePack = FindExistingLanguagePack(fallbackLanguage, LanguagePacks);

                if (fallbackLanguagePack != null && activeLanguagePack == null)
                {
                    activeLanguagePack = fallbackLanguagePack;
                }

                if (activeLanguagePack != null && fallbackLanguagePack != null)
                {
                    foreach (LanguagePackViewModel item in LanguagePacks)
                    {
                        var isActive = FindLanguageStateIsActive(item);
                        // Each assignment runs the pack's own handler, so languages are selected
                        // or deselected and validation runs once per pack.
                        item.IsActive = item == activeLanguagePack || item == fallbackLanguagePack || isActive;
                    }
                }
            }
        }

        private bool FindLanguageStateIsActive(LanguagePackViewModel languagePack)
        {
            // Reports whether the language matching the pack's product language is currently
            // selected; returns false when the selection has no such language.
            bool result = false;
            var language = LanguageSelection.GetLanguage(languagePack.ProductLanguage);
            if (language != null)
            {
                result = language.Selected;
            }
            return result;
        }

        public virtual void Show()
        {
            // Rebuilds the packs from the product's MSI references, whose Active flags the earlier
            // packs kept up to date, then reapplies the UI language rule and validation.
            Init();
        }

        public bool RequestLanguageValidation()
        {
            // Passed to every pack as its callback. Returns true when at least one pack is active,
            // and the result decides whether installation is blocked or the block is reset.
            var result = IsAnyLanguagePackActive();

            if (!result)
            {
                EventSource?.SendEvent(this,
                    new ProductInstallationEventArgs
                    {
                        BlockInstallation = true,
                        ErrorMessage = Resources.SelectLanguagePackToContinue
                    });
            }
            else
            {
                EventSource?.SendResetEvent(this);
            }

            return result;
        }

        private bool IsAnyLanguagePackActive()
        {
            // An empty list counts as having no active pack, which leads the caller to block
            // installation.
            bool result = false;
            if (LanguagePacks != null)
            {
                foreach (LanguagePackViewModel languagePack in LanguagePacks)
                {
                    if (languagePack.IsActive)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private LanguagePackViewModel FindExistingLanguagePack(MsiReference msiReference, List<LanguagePackViewModel> languagePackList)
        {
            LanguagePackViewModel result = null;

            if (msiReference != null)
            {
                foreach (LanguagePackViewModel languagePack in languagePackList)
                {
                    // Returns the first pack with the same product language string; a null
                    // reference gives null.
                    if (languagePack.ProductLanguage == msiReference.ProductLanguage)
                    {
                        result = languagePack;
                        break;
                    }
                }
            }

            return result;
        }

        private LanguagePackViewModel FindExistingLanguagePack(ILanguage language, List<LanguagePackViewModel> languagePackList)
        {
            LanguagePackViewModel result = null;

            if (language != null && languagePackList != null)
            {
                foreach (LanguagePackViewModel languagePack in languagePackList)
                {
                    // Matches the LCID as decimal text, so a language with LCID 1031 matches a
                    // pack whose ProductLanguage is "1031".
                    if (languagePack.ProductLanguage == language.Lcid.ToString())
                    {
                        result = languagePack;
                        break;
                    }
                }
            }

            return result;
        }

        private List<LanguagePackViewModel> CreateLanguagePacks()
        {
            List<LanguagePackViewModel> result = new List<LanguagePackViewModel>();

            if (_useCaseProduct != null)
            {
                foreach (MsiReference msiReference in _useCaseProduct.MsiReferences)
                {
                    // References sharing a product language are merged. For ProductLanguage values
                    // "1031", "1033", "1031", two packs result, the first holding two references,
                    // in order of first appearance.
                    LanguagePackViewModel languagePack = FindExistingLanguagePack(msiReference, result);

                    if (languagePack == null)
                    {
                        languagePack = new LanguagePackViewModel(ErrorManagerEvents, msiReference, EventSource ,LanguageManager, RequestLanguageValidation);
                        result.Add(languagePack);
                    }
                    else
                    {
                        languagePack.AddReference(msiReference);
                    }
                }
            }

            return result;
        }
    }
}
