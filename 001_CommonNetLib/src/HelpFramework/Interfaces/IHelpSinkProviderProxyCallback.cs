/*
 * Callback pair that asks for help to be shown or dynamic help refreshed for a numeric help id,
 * each answering with a bool.
 */
namespace CommonNetLib.HelpFramework.Interfaces
{
    public interface IHelpSinkProviderProxyCallback
    {
        bool ShowHelp(uint helpId);
        bool RefreshDynamicHelp(uint helpId);
    }
}
