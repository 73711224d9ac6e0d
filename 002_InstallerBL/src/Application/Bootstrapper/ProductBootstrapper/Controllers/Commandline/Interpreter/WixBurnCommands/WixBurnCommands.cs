/*
 * Command types that only register names. The interpreter keeps one of each as a prototype, so a
 * prefixed argument matching one of these names is not reported as unknown. None overrides
 * CreateCommand or Execute, and none is ever queued. The interpreter therefore runs nothing for
 * these names and treats them as belonging to the Burn engine.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.WixBurnCommands
{
    /// <summary>
    /// Recognised only; plain arguments after it are absorbed by the interpreter's placeholder
    /// rather than reported.
    /// </summary>
    public class ModifyCommand : CommandBase
    {
        public ModifyCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("modify");
        }
    }

    public class QuietCommand : CommandBase
    {
        public QuietCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            // Registers the long and the short form, so either spelling counts as recognised.
            AddCommandName("quiet");
            AddCommandName("q");
        }
    }
    
    public class LayoutCommand : CommandBase
    {
        public LayoutCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("layout");
        }
    }

    public class RepairCommand : CommandBase
    {
        public RepairCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("repair");
        }
    }

    public class HelpCommand : CommandBase
    {
        public HelpCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("help");
            // '?' is registered alongside 'help', so either spelling keeps the argument out of the
            // unknown list.
            AddCommandName("?");
        }
    }

    public class UninstallCommand : CommandBase
    {
        public UninstallCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("uninstall");
        }
    }

    public class InstallCommand : CommandBase
    {
        public InstallCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput) : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName("install");
        }
    }
}
