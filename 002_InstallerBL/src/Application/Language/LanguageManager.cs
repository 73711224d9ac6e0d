/*
 * Finds the available UI languages by looking for satellite resource assemblies in the subfolders
 * beside the executing assembly, and registers each one in a lazily created language selection.
 * Initialize must run first: it fills the selection and then picks a language. It takes the
 * persisted code if that matches an available language, otherwise the exact OS culture name, then
 * that culture's parent, and finally a fallback constant. Activating a language changes the
 * culture through the injected ICulture, persists the code, and raises ActiveLanguageChanged only
 * when the code differs from the previous one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using InstallerBL.Application.Language.Events;
using InstallerBL.Application.Language.Selection;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Common;
using InstallerBL.Interfaces.Language;
using InstallerBL.Properties;
using InstallerNetLib.Common;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

#nullable enable

namespace InstallerBL.Application.Language
{
    public class LanguageManager : ILanguageManager
    {
        #region Fields

        private readonly ICulture _culture;

        /// <summary>
        /// Null until the LanguageSelection property is first read; CreateLanguageSelection builds
        /// a new instance on every call, so only the property caches one.
        /// </summary>
        private ILanguageSelection? _languageSelection;

        /// <summary>
        /// Stays null until SetActiveLanguage finds a matching code, and is overwritten with null
        /// if a later call passes a code that is not in the selection.
        /// </summary>
        private ILanguage? _selectedLanguage;

        #endregion

        #region Constructors & Destructors

        public LanguageManager(ICulture culture, IPersistenceManager persistenceManager)
        {
            _culture = culture;
            PersistenceManager = persistenceManager;
        }

        #endregion

        #region Properties

        private IPersistenceManager PersistenceManager { get; }

        public ILanguageSelection LanguageSelection => _languageSelection ??= CreateLanguageSelection();

        #endregion

        #region Delegates and Events

        public event EventHandler<LanguageChangedEventArgs>? ActiveLanguageChanged;

        #endregion

        #region Methods

        public ILanguageSelection CreateLanguageSelection()
        {
            return new LanguageSelection();
        }

        public void Initialize()
        {
            try
            {
                Assembly cAssembly = Assembly.GetExecutingAssembly();

                string path = cAssembly.Location;

                // For an executing assembly named X, every candidate subfolder is probed for
                // "X.resources.dll".
                string expectedLanguageDllName = cAssembly.GetName().Name + ".resources.dll";

                // Location is an empty string for an assembly loaded from bytes; then no languages
                // are added, but SetLanguage still runs.
                if (!string.IsNullOrEmpty(path))
                {
                    var fileInfo = new FileInfo(path);
                    if (!string.IsNullOrEmpty(fileInfo.DirectoryName))
                    {
                        var subDirEntries = Directory.EnumerateDirectories(fileInfo.DirectoryName);

                        foreach (var subDirEntry in subDirEntries)
                        {
                            string fullFileName = Path.Combine(subDirEntry, expectedLanguageDllName);
                            if (File.Exists(fullFileName))
                            {
                                var languageFileInfo = new FileInfo(fullFileName);
                                if (languageFileInfo.Directory != null)
                                {
                                    // The folder name itself becomes the language code, so a "de"
                                    // folder yields code "de"; SetActiveLanguage later builds a
                                    // CultureInfo from this string.
                                    string languageCode = languageFileInfo.Directory.Name;
                                    int lcId = LanguageCodeToLcid(languageCode);
                                    string label = LangCodeToLabelConverter(languageCode);

                                    LanguageSelection.AddLanguage(languageCode, label, lcId);
                                }
                            }
                        }
                    }
                }

                SetLanguage();
            }
            catch (Exception e)
            {
                // Any exception stops the scan where it occurred. Languages added before that
                // point stay registered, but SetLanguage is skipped, so no language becomes
                // active.
                WixLogger.Exception(GetType().Name + " - EnumerateAvailableLanguages", e);
            }
        }

        /// <summary>
        /// The persisted code wins only if it is non-empty and SetActiveLanguage finds it among the
        /// scanned languages; otherwise a code is derived from the OS culture.
        /// </summary>
        private void SetLanguage()
        {
            bool isLanguageSet = false;
            
            PersistenceManager.ReadLanguageCode(out string? languageCode);
            if (!string.IsNullOrEmpty(languageCode))
            {
                isLanguageSet = SetActiveLanguage(languageCode);
            }

            if (!isLanguageSet)
            {
                languageCode = FindInitialActiveLanguage();
                // Written before activation, so the derived code is persisted even if the next
                // call finds no matching language; SetActiveLanguage writes it again on success.
                PersistenceManager.WriteLanguageCode(languageCode);
                // The return value is ignored; if even the fallback code was not found on disk,
                // the active language stays null.
                SetActiveLanguage(languageCode);
            }
        }

        /// <summary>
        /// Example: with an OS culture of "de-AT" and only a "de" folder, the exact lookup of
        /// "de-AT" fails, the parent "de" matches, and "de" is returned.
        /// </summary>
        private string FindInitialActiveLanguage()
        {
            string result = InstallerConstants.FallbackLanguage;
            string operSysLanguage = FindExactOperationSystemDisplayLanguage();
            ILanguage? lang = LanguageSelection.GetLanguageByCode(operSysLanguage);
            if (lang != null)
            {
                result = lang.Code;
            }
            else
            {
                operSysLanguage = FindApproximateOperationSystemDisplayLanguage();
                lang = LanguageSelection.GetLanguageByCode(operSysLanguage);
                if (lang != null)
                {
                    result = lang.Code;
                }
            }

            return result;
        }

        private string FindExactOperationSystemDisplayLanguage()
        {
            return CultureInfo.CurrentCulture.Name;
        }

        private string FindApproximateOperationSystemDisplayLanguage()
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            string result = ci.Name;
            // Parent goes up only one level, so a three-part name such as "sr-Latn-RS" yields
            // "sr-Latn", not "sr".
            if (result.Contains("-"))
            {
                result = ci.Parent.Name;
            }

            return result;
        }

        private string LangCodeToLabelConverter(string languageCode)
        {
            // Generate defaults from dll folder matching to Cultures
            string label;
            // Only the part before the first hyphen decides the label, so "de-CH" and "de" both
            // get the German label, and any unlisted base, "en" included, gets the English label.
            string baseLanguage;
            if (languageCode.Contains("-"))
            {
                int indexOfSubLanguageCode = languageCode.IndexOf("-", StringComparison.InvariantCulture);
                baseLanguage = languageCode.Substring(0, indexOfSubLanguageCode);
            }
            else
            {
                baseLanguage = languageCode;
            }

            switch (baseLanguage)
            {
                case "de":
                    label = Resources.LabelGerman;
                    break;
                case "fr":
                    label = Resources.LabelFrench;
                    break;
                case "it":
                    label = Resources.LabelItalian;
                    break;
                case "zh":
                    label = Resources.LabelChinese;
                    break;
                case "ko":
                    label = Resources.LabelKorean;
                    break;
                case "pl":
                    label = Resources.LabelPolish;
                    break;
                case "da":
                    label = Resources.LabelDanish;
                    break;
                case "es":
                    label = Resources.LabelSpanish;
                    break;
                case "ru":
                    label = Resources.LabelRussian;
                    break;
                default:
                    label = Resources.LabelEnglish;
                    break;
            }

            return label;
        }

        /// <summary>
        /// Matching ignores case but uses the full code, so "zh-CN" shares the "zh" value while
        /// "de-CH" falls to Lcid_default. An empty code also returns Lcid_default.
        /// </summary>
        private int LanguageCodeToLcid(string languageCode)
        {
            int result = LanguageCodes.Lcid_default;

            if (!string.IsNullOrEmpty(languageCode))
            {
                switch (languageCode.ToLower())
                {
                    case "en":
                        result = LanguageCodes.Lcid_en;
                        break;
                    case "en-us":
                        result = LanguageCodes.Lcid_en_us;
                        break;
                    case "en-tt":
                        result = LanguageCodes.Lcid_en_tt;
                        break;
                    case "de":
                        result = LanguageCodes.Lcid_de;
                        break;
                    case "fr":
                        result = LanguageCodes.Lcid_fr;
                        break;
                    case "it":
                        result = LanguageCodes.Lcid_it;
                        break;
                    case "zh":
                    case "zh-cn":
                        result = LanguageCodes.Lcid_zh;
                        break;
                    case "ko":
                        result = LanguageCodes.Lcid_ko;
                        break;
                    case "pl":
                        result = LanguageCodes.Lcid_pl;
                        break;
                    case "da":
                        result = LanguageCodes.Lcid_da;
                        break;
                    case "es":
                        result = LanguageCodes.Lcid_es;
                        break;
                    case "ru":
                        result = LanguageCodes.Lcid_ru;
                        break;
                    default:
                        result = LanguageCodes.Lcid_default;
                        break;
                }
            }

            return result;
        }

        public ILanguage? GetActiveLanguage()
        {
            return _selectedLanguage;
        }

        /// <summary>
        /// Returns true when langCode matches a scanned language with an exact, case-sensitive
        /// comparison. If GetLanguages returns null, nothing changes and the result reflects the
        /// previous selection.
        /// </summary>
        public bool SetActiveLanguage(string langCode)
        {
            List<ILanguage>? languages = LanguageSelection.GetLanguages();
            if (languages != null)
            {
                // Computed before _selectedLanguage is overwritten, because afterwards the
                // previous code is lost.
                bool change = _selectedLanguage == null || _selectedLanguage.Code != langCode;

                _selectedLanguage = languages.FirstOrDefault(language => language.Code == langCode);
                // The culture change and persistence happen on every successful call, even when
                // the code is unchanged; only the event depends on change.
                if (_selectedLanguage != null && _culture != null)
                {
                    _culture.ChangeCulture(new CultureInfo(_selectedLanguage.Code));
                    PersistenceManager.WriteLanguageCode(_selectedLanguage.Code);

                    if (change)
                    {
                        ActiveLanguageChanged?.Invoke(this, new LanguageChangedEventArgs(_selectedLanguage));
                    }
                }
            }

            return _selectedLanguage != null;
        }

        #endregion
    }
}
