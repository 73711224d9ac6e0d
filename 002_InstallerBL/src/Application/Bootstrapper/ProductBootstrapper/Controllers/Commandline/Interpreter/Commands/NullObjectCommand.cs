/*
 * Placeholder that the interpreter makes the target for plain arguments after a prefixed argument
 * it does not handle, or after stray arguments. It is never queued, and running it only marks it
 * completed.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class NullObjectCommand : CommandBase
    {
        public NullObjectCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("nullobject");
        }

        public override int MinimumNumberOfArguments { get; protected set; }
        /// <summary>
        /// Up to 100 following arguments are absorbed; beyond that the interpreter records them as
        /// not applicable.
        /// </summary>
        public override int MaximumNumberOfArguments { get; protected set; } = 100;

        public override CommandBase CreateCommand()
        {
            return new NullObjectCommand(ErrorManagerEvents, _commandLineConsoleOutput);
        }

        public override void Execute()
        {
            CommandCompleted = true;
        }
    }
}
