/*
 * Turns the arguments of the add command into a list of products to install or modify. Fresh
 * instances come from CreateCommand. Execute first logs the arguments, then checks IsValid against
 * the launch action set on the instance. Only when that action is Install or Modify does it look
 * each argument up through AppInterface and append the matches to Products. AppInterface and
 * LaunchAction must be set before Execute runs.
 */
using System;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class AddCommand : CommandBase
    {
        public override int MinimumNumberOfArguments { get; protected set; } = 1;

        /// <summary>
        /// Up to 100 product identifiers may follow the command, and at least one is required.
        /// </summary>
        public override int MaximumNumberOfArguments { get; protected set; } = 100;

        public AddCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, true)
        {
            AddCommandName(InstallerConstants.AddCommand);
        }

        public override CommandBase CreateCommand()
        {
            AddCommand command = new AddCommand(ErrorManagerEvents, _commandLineConsoleOutput);
            return command;
        }

        public override void Execute()
        {
            // CommandCompleted is cleared on entry and set again at the end on both the valid and
            // the invalid path, so it signals that Execute ran, not that any product was found.
            CommandCompleted = false;

            LogMessageGotArguments(MethodBase.GetCurrentMethod()?.Name);

            if (!IsValid())
            {
                LogMessageAddCommandOnlyWithInstallOrModify(MethodBase.GetCurrentMethod()?.Name);
            }
            else
            {
                foreach (var argument in Arguments)
                {
                    // Only valid arguments
                    if (!String.IsNullOrWhiteSpace(argument))
                    {
                        // Arguments are trimmed before lookup, so ' P1 ' is searched as 'P1'.
                        // Identifiers that find no product are dropped without an error.
                        var product = AppInterface.SearchUseCaseProduct(argument.Trim());
                        if (product != null)
                        {
                            Products.Add(product);
                        }
                    }
                }
            }

            CommandCompleted = true;
        }

        public override bool IsValid()
        {
            return LaunchAction == LaunchAction.Install || LaunchAction == LaunchAction.Modify;
        }

        private void LogMessageGotArguments(string methodName)
        {
            string info = $"Got {Arguments.Count} arguments: {ArgumentsAsString()}";
            WixLogger.Info(GetClassMethodInfo(methodName), info);
        }

        private void LogMessageAddCommandOnlyWithInstallOrModify(string methodName)
        {
            string message = "Add command can only be used together with the install or modify command.";

            _commandLineConsoleOutput?.WriteToConsoleFile(message, true);

            WixLogger.Info(GetClassMethodInfo(methodName), message);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
