/*
 * A language with code, label and LCID; Selected has no setter, and Select and Deselect are how
 * the interface changes it.
 */
namespace InstallerBL.Interfaces.Language
{
    public interface ILanguage
    {
        string Code { get; set; }

        string Label { get; set; }

        int Lcid { get; set; }

        bool Selected { get; }

        void Select();

        void Deselect();
    }
}
