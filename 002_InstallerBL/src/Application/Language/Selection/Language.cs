using System.Reflection;
using InstallerNetLib.Logging;
using Guid = System.Guid;

#nullable enable

namespace InstallerBL.Application.Language.Selection
{
    /// <summary>
    /// This class extend a
    /// <see cref="InstallerBL.Interfaces.Language.ILanguage">ILanguage</see>
    /// by some common information about Language and makes it available via
    /// <see cref="InstallerBL.Interfaces.Language.ILanguageSelection">ILanguageSelection</see> to
    /// application developer to work with this metadata.<br/>
    /// The right languages shows up automatically by evaluating language specific culture resource
    /// libaries folder located in executing assembly dir.<br/>
    /// The default selected language is determining by this algorithm:<br/>
    /// IF no language code is set in registry and the framework language is EQUAL existent language
    /// THEN framework language is selected.<br/>
    /// IF no language code is set in registry and the framework lnguage is NOT equal any
    /// existent language BUT MIGHT BE a sub language like for en-US which exist or like de-DE
    /// framework, which is not existent in language resource folder BUT 1. de is existent that it
    /// is selected<br/>
    /// IF no language code is set in registry and the framework lnguage is NOT equal any
    /// existent language BUT MIGHT BE a sub language like for en-US which is NOT existent or like
    /// de-DE framework, which is not existent in language resource folder AND 1. de is not
    /// existent that the fallback language (en) is selected.<br/>
    /// IF a language code is set in the registry and the code found in the language dll folder
    /// THEN it will be selected.
    /// </summary>
    public class Language : InstallerBL.Interfaces.Language.ILanguage
    {
        #region Constructors

        public Language()
        {
            // Per-instance id, used only to tell instances apart in the Selected change log.
            _aObjectId = Guid.NewGuid().ToString();
        }

        #endregion

        #region Fields

        private bool _selected;
        private readonly string _aObjectId;

        #endregion

        #region Properties

        public string? Code { get; set; }

        /// <summary>
        /// This label will be displayed in LanguageSelection combobox and is determening the language selection
        /// </summary>
        public string? Label { get; set; }

        /// <summary>
        /// This is the language code LCID (H) like for example 407 (de-DE)
        /// </summary>
        public int Lcid { get; set; }

        /// <summary>
        /// The setter is private, so Select and Deselect are the only way to change this. Only
        /// actual changes are logged, together with the LCID and object id.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            private set
            {
                if (_selected != value)
                {
                    WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, $" is changing from {_selected} to {value}. LCID = {Lcid}  ObjId = {_aObjectId}");
                    _selected = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Affects only this instance; other Language objects keep their Selected state.
        /// </summary>
        public void Select()
        {
            Selected = true;
        }

        /// <summary>
        /// Calling this on an unselected language changes nothing and logs nothing.
        /// </summary>
        public void Deselect()
        {
            Selected = false;
        }

        public override string ToString()
        {
            return $"Code = {Code}, LCID= {Lcid}";
        }

        #endregion
    }
}
