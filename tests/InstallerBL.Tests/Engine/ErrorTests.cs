/*
 * Drives error handling on a started TestBundle at Basic UI level. One test raises a Windows
 * Installer file-in-use error through the Burn double; the other raises bootstrapper errors on the
 * error manager's events. Each test subscribes an error endpoint with no dispatcher, so any
 * message that would open a dialog is only collected in a list. The asserts check the high-level
 * error chosen, the console output file and the exit code handed to the Burn double's Quit.
 */
using System.Collections.Generic;
using System.IO;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Properties;
using InstallerBL.Views.Dialogs.Common.Messages;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Tests.Engine
{
    /// <summary>
    /// Errors of a quiet run go through the dialog manager's endpoint as the application root
    /// registers it; without a running UI there is no dialog and the default option applies.
    /// </summary>
    [Collection("Catalog files")]
    public class ErrorTests
    {
        [Fact]
        public void MsiFileInUseErrorBecomesItsHighLevelErrorAndExitCode()
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Basic))
            {
                bundle.Start();
                ErrorMessageEventArgs received = null;
                // Keeps the last message that the subscription generates, so the test can read its
                // high-level error.
                bundle.ErrorManager.ErrorSubscription.ErrorMessageGenerated += (sender, e) => received = e;
                List<ErrorMessage> dialogs = SubscribeEndpoint(bundle);

                // The file path goes in the second entry of the data array, and Retry is passed as
                // the recommended result.
                bundle.Burn.RaiseError(new ErrorEventArgs(ErrorType.WindowsInstaller, "PKG_Core",
                    (int)WindowsInstallerErrorCodes.FileInUse, "in use", 0, new[] { "", "/opt/core.dll" }, (int)Result.Retry));

                Assert.IsType<FileInUseHighLevelError>(received.ErrorMessage.HighLevelError);
                // The reason text is looked up in the file that CommandLineConsoleOutput names as
                // its output.
                Assert.Contains(Resources.ReasonFileInUse, File.ReadAllText(new CommandLineConsoleOutput().ConsoleOutputPathAndFilename()));
                Assert.Empty(dialogs);
                // The run ends with the high-level error's enum value as its exit code.
                Assert.Equal((int)EHighLevelError.FileInUseHighLevelError, bundle.Burn.ExitCode);
            }
        }

        /// <summary>
        /// Each case pairs a low-level error with the high-level error whose value becomes the exit
        /// code.
        /// </summary>
        [Theory]
        [InlineData(DaltelixErrors.DALTELIX_ERROR_ALREADY_RUNNING, EHighLevelError.InstallerAlreadyRunningHighLevelError)]
        [InlineData(DaltelixErrors.DALTELIX_ERROR_NOT_ALLOWED_DOWNGRADE, EHighLevelError.HigherVersionAlreadyInstalledHighLevelError)]
        [InlineData(DaltelixErrors.DALTELIX_ERROR_LAYOUT, EHighLevelError.FileSystemErrorHighLevelError)]
        public void InstallerBootstrapperErrorEndsTheRunWithItsDetectorsExitCode(DaltelixErrors error, EHighLevelError exitCode)
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.Basic))
            {
                bundle.Start();
                SubscribeEndpoint(bundle);

                // Raises the error as if the application root reported it, with this test as the
                // sender.
                bundle.ErrorManager.ErrorManagerEvents.Error(this, error, "InstallerBootstrapperApplicationRoot", "test");

                Assert.Equal((int)exitCode, bundle.Burn.ExitCode);
            }
        }

        /// <summary>
        /// The endpoint as the dialog manager registers it, without a UI dispatcher; the list
        /// collects the messages that would open an error dialog.
        /// </summary>
        private static List<ErrorMessage> SubscribeEndpoint(TestBundle bundle)
        {
            var dialogs = new List<ErrorMessage>();
            var endpoint = new GuiErrorMessageEndpoint(bundle.ErrorManager, bundle.Manager, null);
            endpoint.EventArrived += (sender, e) => dialogs.Add(e.ErrorMessage);
            bundle.ErrorManager.ErrorSubscription.SubscribeToErrorMessages(endpoint);
            // Callers assert on this list after raising an error; the endpoint's EventArrived
            // handler fills it.
            return dialogs;
        }
    }
}
