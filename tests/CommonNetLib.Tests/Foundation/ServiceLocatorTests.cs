using CommonNetLib.HelpFramework;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.MvvmFramework.Services;
using Xunit;

namespace CommonNetLib.Tests.Foundation
{
    public class ServiceLocatorTests
    {
        [Fact]
        public void RegisteringTheSamePairAgainKeepsTheSingleton()
        {
            // Views register their services on every construction.
            ServiceLocator.RegisterSingleton<IInteropCallbackInit, HelpSinkProviderProxy>();
            var first = ServiceLocator.Resolve<IInteropCallbackInit>();
            ServiceLocator.RegisterSingleton<IInteropCallbackInit, HelpSinkProviderProxy>();

            Assert.IsType<HelpSinkProviderProxy>(first);
            Assert.Same(first, ServiceLocator.Resolve<IInteropCallbackInit>());
        }
    }
}
