using System.Globalization;
using System.Resources;
using System.Windows;

// See http://www.lingoes.net/en/translator/langcode.htm as well.

namespace InstallerNetLib.Common
{
    /// <summary>
    /// This class is all about CultureInfo.XxxName  - E.g. "de-DE". The NET framework knows Culture infos like is defined in distinct country codes
    /// like "en-US", but also we've the application values, like CustomerValues.Device.AwsHost = "en-US" - regardless of "the world is full of english speaking countries" it can only host one entry of such a value; allowing "de" is just a lie - because in which version of german: Austria = "de-DA", Switzerland = "de-CH" .
    /// This class is meant to reduce the amount of possible "application cultures" to such which are realistic supported as totally independent variants that the additional burden supporting "multiple equal-character languages" makes sense.
    /// </summary>

    public static class LanguageCodes
    {
        #region Language-Codes
        /// <summary>
        /// Default language is English (United States), and FallbackLanguage "en" matches it.
        /// </summary>
        public static int Lcid_default => Lcid_en;
        /// <summary>
        /// Neutral English and en-US share 1033, so a lookup by LCID cannot tell them apart.
        /// </summary>
        public static int Lcid_en => 1033; // English
        public static int Lcid_en_us => 1033; // English - United States
        public static int Lcid_en_tt => 11273; // English - Trinidad Tabago
        public static int Lcid_de => 1031; // German
        public static int Lcid_fr => 1036; // French
        public static int Lcid_it => 1040; // Italian
        /// <summary>
        /// Neutral Chinese is mapped to Simplified Chinese (PRC), 2052, like zh-CN.
        /// </summary>
        public static int Lcid_zh => 2052; // ChineseSimplified
        public static int Lcid_zh_cn => 2052; // Chinese Simplified - The People's Republic Of China, FRC
        public static int Lcid_ko => 1042; // Korean
        public static int Lcid_pl => 1045; // Polish
        public static int Lcid_da => 1030; // Danish
        public static int Lcid_es => 1034; // Spanish
        public static int Lcid_ru => 1049; // Russian
        #endregion
    }
}
