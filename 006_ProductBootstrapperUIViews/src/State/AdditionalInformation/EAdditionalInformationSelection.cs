/*
 * Enumerates which additional information is selected: none, release notes or license terms.
 */
namespace ProductBootstrapperUI.Views.State.AdditionalInformation
{
    internal enum EAdditionalInformationSelection
    {
        None,
        ReleaseNotes,
        LicenseTerms
    }
}
