/*
 * Keeps an in-memory catalogue of installer languages keyed by language code, created lazily on
 * first access through the Languages property. Callers register entries with AddLanguage, then
 * look them up by LCID, by code, by the default LCID, or by their Selected flag. Every lookup is a
 * linear scan of the dictionary values that returns the first match or null.
 */
using InstallerBL.Interfaces.Language;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using InstallerNetLib.Common;
using InstallerNetLib.Helpers;

namespace InstallerBL.Application.Language.Selection
{
    public class LanguageSelection : ILanguageSelection
    {
        /// <summary>
        /// Fresh GUID string per instance, used only in ToString to tell instances apart in logs.
        /// </summary>
        private string _aObjectId;

        private Dictionary<string, ILanguage> _languages;

        public LanguageSelection()
        {
            this._aObjectId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Builds the dictionary on first use, so lookups and AddLanguage never see a null map.
        /// </summary>
        private Dictionary<string, ILanguage> Languages => _languages ?? (_languages = CreateLanguages());

        private Dictionary<string, ILanguage> CreateLanguages()
        {
            return new Dictionary<string, ILanguage>();
        }


        /// <summary>
        /// Returns null when no registered language carries the default LCID.
        /// </summary>
        public ILanguage GetFallbackLanguage()
        {
            ILanguage result = null;
            foreach (ILanguage language in Languages.Values)
            {
                if (language.Lcid == LanguageCodes.Lcid_default)
                {
                    result = language;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the backing field rather than Languages, so it returns an empty list without
        /// creating the dictionary if nothing was ever added.
        /// </summary>
        public List<ILanguage> GetLanguages()
        {
            List<ILanguage> result = new List<ILanguage>();

            if (_languages != null)
            {
                foreach (var language in _languages.Values)
                {
                    result.Add(language);
                }
            }

            return result;
        }

        /// <summary>
        /// Matches on the decimal text of the LCID: an LCID of 1033 matches "1033", but " 1033" or
        /// "0x409" do not.
        /// </summary>
        public ILanguage GetLanguage(string lcid)
        {
            ILanguage result = null;
            foreach (ILanguage language in Languages.Values)
                if (language.Lcid.ToString() == lcid)
                {
                    result = language;
                    break;
                }
            return result;
        }


        public ILanguage GetLanguageByCode(string code)
        {
            ILanguage result = null;

            foreach (ILanguage language in Languages.Values)
                if (language.Code == code)
                {
                    result = language;
                    break;
                }

            return result;
        }


        /// <summary>
        /// Collects every language whose Selected flag is true; the result is empty when none are
        /// flagged.
        /// </summary>
        public List<ILanguage> GetSelectedLanguages()
        {
            var result = new List<ILanguage>();

            foreach (var language in Languages.Values)
            {
                if (language.Selected)
                {
                    result.Add(language);
                }
            }
            return result;
        }


        /// <summary>
        /// Duplicate codes are ignored silently, so the first label and LCID registered for a code
        /// are kept.
        /// </summary>
        public void AddLanguage(string code, string label, int lcid)
        {
            if (!Languages.ContainsKey(code))
            {
                var lang = new Language
                {
                    Code = code,
                    Label = label,
                    Lcid = lcid
                };
                Languages.Add(lang.Code, lang);
            }
        }


        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append(

                "[" + GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name) + "]: AObjectId = " + _aObjectId +

                          " Languages: ");

            // Each language is written using its own ToString, followed by a space.
            foreach (ILanguage language in Languages.Values) sb.Append(string.Format("{0} ", language));
            return sb.ToString();
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
