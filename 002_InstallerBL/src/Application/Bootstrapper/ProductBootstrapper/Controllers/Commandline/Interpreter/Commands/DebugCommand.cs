/*
 * Registers the debug command, which accepts no arguments. Execute only writes a debug log entry
 * and marks the command completed. Unlike the other commands shown, it is built with the default
 * of not running in GUI mode.
 */
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class DebugCommand : CommandBase
    {
        public DebugCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput)
        {
            AddCommandName(InstallerConstants.DebugCommand);
        }

       
        public override int MinimumNumberOfArguments { get; protected set; } = 0;

        public override int MaximumNumberOfArguments { get; protected set; } = 0;

        public override CommandBase CreateCommand()
        {
            // The new instance keeps the console output of the instance it was created from.
            DebugCommand command = new DebugCommand(ErrorManagerEvents, _commandLineConsoleOutput);
            return command;
        }

        public override void Execute()
        {
            WixLogger.Debug(GetType().Name+"::"+MethodBase.GetCurrentMethod().Name, "Called");

            CommandCompleted = true;
        }
    }
}
