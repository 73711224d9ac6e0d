using System.IO;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Properties;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Tests.Engine
{
    [Collection("Catalog files")]
    public class ErrorTests
    {
        [Fact]
        public void MsiFileInUseErrorBecomesItsHighLevelErrorAndExitCode()
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Full))
            {
                bundle.Start();
                ErrorMessageEventArgs received = null;
                bundle.ErrorManager.ErrorSubscription.ErrorMessageGenerated += (sender, e) => received = e;

                bundle.Burn.RaiseError(new ErrorEventArgs(ErrorType.WindowsInstaller, "PKG_Core",
                    (int)WindowsInstallerErrorCodes.FileInUse, "in use", 0, new[] { "", "/opt/core.dll" }, (int)Result.Retry));

                Assert.IsType<FileInUseHighLevelError>(received.ErrorMessage.HighLevelError);
                Assert.Contains(Resources.ReasonFileInUse, File.ReadAllText(new CommandLineConsoleOutput().ConsoleOutputPathAndFilename()));
                // What the error dialog does with the answer; a silent run has none, so the default
                // option (Cancel) ends the run.
                bundle.Manager.CancelAction(bundle.ErrorManager.IsActionToBeCanceled(received, true), received.ErrorMessage.HighLevelErrorCode);
                Assert.Equal((int)EHighLevelError.FileInUseHighLevelError, bundle.Burn.ExitCode);
            }
        }
    }
}
