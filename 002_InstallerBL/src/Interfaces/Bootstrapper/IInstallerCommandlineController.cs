/*
 * Declares a controller that parses the command line, tells whether it holds an installer action
 * and which product it selected, and raises ShutdownRequested with an int argument.
 */
using System;

namespace InstallerBL.Interfaces.Bootstrapper
{
    public interface IInstallerCommandlineController
    {
        bool IsInstallerAction { get; }

        string SelectedProductUid { get; }

        void Initialize();

        event EventHandler<int> ShutdownRequested;

        void ParseCommandLine();

        void ProcessNonInstallerActions();

        void NotifyUser(string message);

        bool Prepare();

        bool Process(bool isAdminMode);

        void ExecuteCommandLine();
    }
}
