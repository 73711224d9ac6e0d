using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerNetLib.Tests
{
    /// <summary>
    /// The Burn engine's part: keeps the EngineLog lines and answers GetBurnVariable and CommandAction.
    /// </summary>
    internal class EngineDouble : RealProxy
    {
        public readonly List<string> Log = new List<string>();
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string> { ["InstallerCompactName"] = "InstallerNetLibTests" };
        public LaunchAction CommandAction = LaunchAction.Install;

        public EngineDouble() : base(typeof(IInstallEngineWrapper)) { }

        public IInstallEngineWrapper Engine => (IInstallEngineWrapper)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            if (call.MethodName == nameof(IInstallEngineWrapper.EngineLog))
                Log.Add((string)call.Args[1]);
            if (call.MethodName == nameof(IInstallEngineWrapper.GetBurnVariable) && Variables.TryGetValue((string)call.Args[0], out var value))
                result = value;
            if (call.MethodName == "get_" + nameof(IInstallEngineWrapper.CommandAction))
                result = CommandAction;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        /// <summary>
        /// A bundle run as Burn starts it: its Burn log ("burn line") and the session log in a new
        /// folder, the log archives in its Archive folder.
        /// </summary>
        public static EngineDouble StartBundle(out string folder, out string burnLog)
        {
            // Mono has no file ACLs: the state folder is made here, so that LogState does not set its rights.
            Directory.CreateDirectory(InstallerVariables.TemporaryPostProcessorFolder);
            // The top-most bootstrapper starts a new log index, so an index left behind is not taken on.
            WixLogger.ResetLogIndex();
            folder = NewFolder();
            burnLog = Path.Combine(folder, "Installer_burn.log");
            File.WriteAllText(burnLog, "burn line\n");
            SessionLogger.SetLogFolder(folder);
            var engine = new EngineDouble();
            engine.Variables[InstallerVariables.WixBundleLogVariableName] = burnLog;
            InstallerVariables.InstallEngineWrapper = engine.Engine;
            WixLogger.Create(engine.Engine);
            WixLogger.LogLevel = ELogLevel.Detailed;
            WixLogger.LogArchivePath = Path.Combine(folder, "Archive");
            return engine;
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "InstallerNetLibTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
