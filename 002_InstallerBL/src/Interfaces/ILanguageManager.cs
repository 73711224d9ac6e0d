/*
 * Declares a language manager that exposes the language selection, gets the active language, sets
 * it by code, and raises ActiveLanguageChanged.
 */
using System;
using InstallerBL.Application.Language.Events;
using InstallerBL.Interfaces.Language;

namespace InstallerBL.Interfaces
{
    public interface ILanguageManager
    {
        event EventHandler<LanguageChangedEventArgs> ActiveLanguageChanged;
        ILanguageSelection LanguageSelection { get; }
        void Initialize();
        ILanguage GetActiveLanguage();
        bool SetActiveLanguage(string langCode);
    }
}
