/*
 * View-side counterpart of the help callback, with the same two operations by help id but no
 * return value.
 */
namespace CommonNetLib.HelpFramework.Interfaces
{
    public interface IHelpSinkProviderView
    {
        void ShowHelp(uint helpId);
        void RefreshDynamicHelp(uint helpId);
    }
}
