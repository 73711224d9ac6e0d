using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using InstallerInterfacesNetLib.WindowsInstaller;
using Xunit;

// WixLogger and SessionLogger are static: the tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstallerNetLib.Tests
{
    /// <summary>
    /// The Burn engine's part: keeps the EngineLog lines and answers GetBurnVariable.
    /// </summary>
    internal class EngineDouble : RealProxy
    {
        public readonly List<string> Log = new List<string>();
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string> { ["InstallerCompactName"] = "InstallerNetLibTests" };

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
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "InstallerNetLibTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
