/*
 * Holds the available languages; GetLanguage takes the LCID as a string, while AddLanguage takes
 * it as an int.
 */
using System.Collections.Generic;

namespace InstallerBL.Interfaces.Language
{
    public interface ILanguageSelection
    {
        ILanguage GetFallbackLanguage();

        List<ILanguage> GetLanguages();

        ILanguage GetLanguage(string lcid);

        ILanguage GetLanguageByCode(string code);

        List<ILanguage> GetSelectedLanguages();

        void AddLanguage(string code, string label, int lcid);
    }
}
