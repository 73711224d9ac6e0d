using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerBL.Tests.Engine
{
    [Collection("Catalog files")]
    public class EngineControllerTests
    {
        [Theory]
        [InlineData(0, true)]
        [InlineData(1603, false)]
        public void InstallPlansTheCatalogsPackageAndQuitsWithTheResult(int applyStatus, bool installed)
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.None))
            {
                bundle.Burn.ApplyStatus = applyStatus;
                bundle.Start();
                bundle.Manager.MarkAllComponentsAsToInstall(bundle.Product, LaunchAction.Install);

                bundle.Manager.InstallProduct(bundle.Product, true);
                bundle.Manager.Quit();

                Assert.Equal(LaunchAction.Install, Assert.Single(bundle.Burn.Plans));
                Assert.Equal(RequestState.Present, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(installed, bundle.Product.Installed);
                Assert.Equal(applyStatus, bundle.Burn.ExitCode);
            }
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1603, false)]
        public void SilentCommandLineInstallsTheNamedProductAndQuitsWithTheResult(int applyStatus, bool installed)
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Full, "/install", "-quiet", "/ADD", "Studio"))
            {
                bundle.Burn.ApplyStatus = applyStatus;
                bundle.Start();
                bundle.Manager.ParseCommandLine();
                Assert.True(bundle.Manager.Process());

                bundle.Manager.ExecuteCommandLine();

                Assert.Equal("Studio", bundle.Manager.SelectedProductUid);
                Assert.Equal(RequestState.Present, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(installed, bundle.Product.Installed);
                Assert.Equal(applyStatus, bundle.Burn.ExitCode);
                Assert.DoesNotContain(DaltelixErrors.OneOrMoreInvalidArguments, bundle.Raised);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1603)]
        public void SilentInstallWithoutProductsPlansAndAppliesTheBundleOnce(int applyStatus)
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Full, "/install", "-quiet"))
            {
                var applies = 0;
                bundle.Burn.ApplyStatus = applyStatus;
                bundle.Burn.ApplyBegin += (sender, e) => applies++;
                bundle.Start();
                bundle.Manager.ParseCommandLine();
                bundle.Manager.Process();

                bundle.Manager.ExecuteCommandLine();

                Assert.Equal(LaunchAction.Install, Assert.Single(bundle.Burn.Plans));
                Assert.Equal(1, applies);
                Assert.Equal(applyStatus, bundle.Burn.ExitCode);
            }
        }

        [Theory]
        [InlineData("-bogus")]
        [InlineData("-spawn")]
        public void UnknownSwitchOrMissingArgumentIsRefused(string argument)
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Full, "-loglevel", "detailed", "/tmp", argument))
            {
                bundle.Start();

                Assert.Contains(DaltelixErrors.OneOrMoreInvalidArguments, bundle.Raised);
                Assert.Equal("detailed", bundle.Interpreter.GetFirstCommandToExecuteOfType<LogLevelCommand>().Arguments[0]);
            }
        }
    }
}
