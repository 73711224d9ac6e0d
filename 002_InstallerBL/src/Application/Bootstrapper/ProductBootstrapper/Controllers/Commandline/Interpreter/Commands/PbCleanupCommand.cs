/*
 * Command registered under InstallerConstants.PbCleanupCommand whose Execute only writes a debug
 * log entry and marks itself completed.
 */
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class PbCleanupCommand : CommandBase
    {
        public PbCleanupCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName(InstallerConstants.PbCleanupCommand);
        }

        /// <summary>
        /// Both counts keep the default of 0, so the command takes no arguments. Any plain argument
        /// right after it is reported by the interpreter as not applicable.
        /// </summary>
        public override int MinimumNumberOfArguments { get; protected set; }
        public override int MaximumNumberOfArguments { get; protected set; }

        /// <summary>
        /// Returns a new instance so each occurrence on the command line is queued separately.
        /// </summary>
        public override CommandBase CreateCommand()
        {
            return new PbCleanupCommand(ErrorManagerEvents, _commandLineConsoleOutput);
        }
        public override void Execute()
        {
            WixLogger.Debug(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, "Called");
            CommandCompleted = true;
        }
    }
}
