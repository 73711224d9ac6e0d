/*
 * Turns the arguments of the remove command into a list of products to uninstall. Execute logs the
 * arguments and checks the launch action set on the instance. Only when it is Uninstall does it
 * look each non-blank, trimmed argument up through AppInterface and append each product found to
 * Products; otherwise it writes a console message. AppInterface and LaunchAction must be set
 * before Execute.
 */
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class RemoveCommand : CommandBase
    {
        public override int MinimumNumberOfArguments { get; protected set; } = 1;

        /// <summary>
        /// At least one and at most 100 product identifiers follow the command.
        /// </summary>
        public override int MaximumNumberOfArguments { get; protected set; } = 100;

        public RemoveCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, true)
        {
            AddCommandName(InstallerConstants.RemoveCommand);
        }

        public override CommandBase CreateCommand()
        {
            RemoveCommand command = new RemoveCommand(ErrorManagerEvents, _commandLineConsoleOutput);
            return command;
        }

        public override void Execute()
        {
            LogMessageGotArguments(MethodBase.GetCurrentMethod()?.Name);

            // Under any other launch action no lookup happens, and Products stays as it was.
            if (!IsValid())
            {
                LogMessageRemoveCommandOnlyWithUninstall(MethodBase.GetCurrentMethod()?.Name);
            }
            else
            {
                foreach (var argument in Arguments)
                {
                    // Only valid arguments
                    if (!string.IsNullOrWhiteSpace(argument))
                    {
                        // Identifiers that match no product are skipped without an error; ' P2 '
                        // is searched as 'P2'.
                        var deserializerProduct = AppInterface.SearchUseCaseProduct(argument.Trim());
                        if (deserializerProduct != null)
                        {
                            Products.Add(deserializerProduct);
                        }
                    }
                }
            }
        }

        public override bool IsValid()
        {
            return LaunchAction == LaunchAction.Uninstall;
        }

        private void LogMessageGotArguments(string methodName)
        {
            string info = $"Got {Arguments.Count} arguments: {ArgumentsAsString()}";
            WixLogger.Info(GetClassMethodInfo(methodName), info);
        }

        private void LogMessageRemoveCommandOnlyWithUninstall(string methodName)
        {
            string message = "Remove command can only be used together with the uninstall command.";

            // The message goes to the console output when one exists, and to the log in every
            // case.
            _commandLineConsoleOutput?.WriteToConsoleFile(message, true);

            WixLogger.Info(GetClassMethodInfo(methodName), message);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
