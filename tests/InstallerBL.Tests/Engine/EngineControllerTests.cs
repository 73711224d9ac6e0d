/*
 * Runs the installer's product manager against a fake Burn engine held by TestBundle. Each test
 * starts the bundle with a launch action, a UI level and a command line. It then drives install,
 * uninstall or command-line execution and reads the outcome from the fake's recorded plans,
 * package and feature requests, exit code and raised errors. The ApplyStatus set before Start
 * decides whether the apply succeeds, so the same flow is checked for success and for failure.
 * Installation records are checked through the request file and an XML round trip.
 */
using System.IO;
using System.Xml.Serialization;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerBL.Tests.Engine
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these tests never overlap with
    /// other tests in the "Catalog files" collection.
    /// </summary>
    [Collection("Catalog files")]
    public class EngineControllerTests
    {
        /// <summary>
        /// A zero apply status leaves the product installed and a nonzero one leaves it not
        /// installed. In both cases the status becomes the bundle's exit code.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(1603, false)]
        public void InstallPlansTheCatalogsPackageAndQuitsWithTheResult(int applyStatus, bool installed)
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.None))
            {
                bundle.Burn.ApplyStatus = applyStatus;
                bundle.Start();
                // Every component is marked for install first. The asserts then expect the core
                // package requested as present and its Main feature as local.
                bundle.Manager.MarkAllComponentsAsToInstall(bundle.Product, LaunchAction.Install);

                bundle.Manager.InstallProduct(bundle.Product, true);
                bundle.Manager.Quit();

                Assert.Equal(LaunchAction.Install, Assert.Single(bundle.Burn.Plans));
                Assert.Equal(RequestState.Present, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(FeatureState.Local, bundle.Burn.FeatureRequests["PKG_Core/Main"]);
                Assert.Equal(installed, bundle.Product.Installed);
                Assert.Equal(applyStatus, bundle.Burn.ExitCode);
                // The install leaves a request file whose name is built from the installer's
                // compact name, the product id and the install-products action. Reading it back
                // must show the base use case.
                var requestFile = new CustomActionsHelper().GetProductRequestFileName(InstallerVariables.InstallerCompactName, "Studio", EnumCustomAction.InstallProducts);
                Assert.True(new RequestFileSerializer().RestoreInstallRequestFile(requestFile, out var request));
                Assert.Equal("UC_Base", request.Product.InstalledUseCases);
            }
        }

        [Fact]
        public void RemoveFromTheProductManagerPlansTheProductAbsent()
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.None))
            {
                bundle.Start();
                bundle.Manager.MarkAllComponentsAsToInstall(bundle.Product, LaunchAction.Install);
                bundle.Manager.InstallProduct(bundle.Product, true);

                bundle.Manager.UninstallProduct(bundle.Product, true);

                // Plans[0] is the setup install, so the uninstall is the second recorded plan.
                Assert.Equal(LaunchAction.Uninstall, bundle.Burn.Plans[1]);
                Assert.Equal(RequestState.Absent, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(FeatureState.Absent, bundle.Burn.FeatureRequests["PKG_Core/Main"]);
                Assert.False(bundle.Product.Installed);
            }
        }

        [Fact]
        public void BundleUninstallPlansEveryInstalledPackageAndFeatureAbsent()
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.None))
            {
                bundle.Start();
                bundle.Manager.MarkAllComponentsAsToInstall(bundle.Product, LaunchAction.Install);
                bundle.Manager.InstallProduct(bundle.Product, true);
                // These two values make the fake report an installed bundle with the core package
                // present, so Uninstall has something to remove.
                bundle.Burn.Variables[InstallerVariables.WixBundleInstalledVariableName] = "1";
                bundle.Burn.Packages["PKG_Core"] = PackageState.Present;

                Assert.True(bundle.Manager.Uninstall());

                Assert.Equal(LaunchAction.Uninstall, bundle.Burn.Plans[1]);
                Assert.Equal(RequestState.Absent, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(FeatureState.Absent, bundle.Burn.FeatureRequests["PKG_Core/Main"]);
            }
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1603, false)]
        public void SilentCommandLineInstallsTheNamedProductAndQuitsWithTheResult(int applyStatus, bool installed)
        {
            // "/ADD Studio" names the product and "-quiet" asks for a silent run. The command line
            // then goes through ParseCommandLine, Process and ExecuteCommandLine in turn.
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
                // A valid command line must not raise the invalid-arguments error.
                Assert.DoesNotContain(DaltelixErrors.OneOrMoreInvalidArguments, bundle.Raised);
            }
        }

        [Fact]
        public void InstallationStateOfTheInstalledProductIsWrittenAndReadBack()
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Full, "/install", "-quiet", "/ADD", "Studio"))
            {
                bundle.Start();
                bundle.Manager.ParseCommandLine();
                bundle.Manager.Process();
                bundle.Manager.ExecuteCommandLine();

                var serializer = new XmlSerializer(typeof(InstallationState));
                var text = new StringWriter();
                // The state is built from the product after the silent install, serialized and
                // read back, so the checks cover the XML mapping in both directions.
                serializer.Serialize(text, new InstallationState { Products = new[] { new ProductSerializer(bundle.ErrorManager.ErrorManagerEvents, bundle.Product) } });
                var read = (InstallationState)serializer.Deserialize(new StringReader(text.ToString()));

                Assert.True(read.IsProductInstalled("Studio"));
                Assert.True(read.IsUseCaseInstalled("UC_Base"));
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1603)]
        public void SilentInstallWithoutProductsPlansTheActiveProductsAndAppliesTheBundleOnce(int applyStatus)
        {
            // Without /ADD, the install covers the active products. ApplyBegin counts the applies,
            // and the count must be exactly one for either status.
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
                Assert.Equal(RequestState.Present, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(FeatureState.Local, bundle.Burn.FeatureRequests["PKG_Core/Main"]);
                Assert.Equal(1, applies);
                Assert.Equal(applyStatus, bundle.Burn.ExitCode);
            }
        }

        [Fact]
        public void SilentRemoveOfAUseCasePlansItsFeaturesAbsent()
        {
            // Removing the product and its base use case plans the core package and its feature as
            // absent, yet the product still reports itself installed afterwards.
            using (var bundle = new TestBundle(LaunchAction.Uninstall, WixBundleUILevel.Full, "/uninstall", "-quiet", "/REMOVE", "Studio", "/REMOVE", "UC_Base"))
            {
                bundle.Start();
                bundle.Manager.MarkAllComponentsAsToInstall(bundle.Product, LaunchAction.Install);
                bundle.Manager.InstallProduct(bundle.Product, true);
                bundle.Manager.ParseCommandLine();
                bundle.Manager.Process();

                bundle.Manager.ExecuteCommandLine();

                Assert.Equal(LaunchAction.Uninstall, bundle.Burn.Plans[1]);
                Assert.Equal(RequestState.Absent, bundle.Burn.Requests["PKG_Core"]);
                Assert.Equal(FeatureState.Absent, bundle.Burn.FeatureRequests["PKG_Core/Main"]);
                Assert.True(bundle.Product.Installed);
            }
        }

        /// <summary>
        /// "-bogus" is an unrecognized switch and "-spawn" comes without its argument, so both
        /// raise the invalid-arguments error. The valid "-loglevel detailed /tmp" before them is
        /// still parsed, with the level as its first argument.
        /// </summary>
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

        [Fact]
        public void LogLevelWithoutFolderIsAccepted()
        {
            // When no folder follows the level, "-loglevel" takes a single argument and no error
            // is raised.
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Full, "-loglevel", "detailed"))
            {
                bundle.Start();

                Assert.DoesNotContain(DaltelixErrors.OneOrMoreInvalidArguments, bundle.Raised);
                Assert.Equal("detailed", Assert.Single(bundle.Interpreter.GetFirstCommandToExecuteOfType<LogLevelCommand>().Arguments));
            }
        }
    }
}
