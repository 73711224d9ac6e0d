/*
 * Carries the newly activated language to handlers of LanguageManager's ActiveLanguageChanged
 * event.
 */
using System;
using InstallerBL.Interfaces.Language;

namespace InstallerBL.Application.Language.Events
{
    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageChangedEventArgs(ILanguage language)
        {
            Language = language;
        }

        public ILanguage Language { get; set; }
    }
}
