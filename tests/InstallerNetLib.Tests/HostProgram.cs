using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using InstallerNetLib.Logging;
using Microsoft.CSharp;
using Xunit;

namespace InstallerNetLib.Tests
{
    /// <summary>
    /// The part of the hosts that run this assembly in processes of their own (PostProcessor.exe, the
    /// bootstrapper, the custom actions): a small program built beside InstallerNetLib.dll from the
    /// given Main.
    /// </summary>
    internal static class HostProgram
    {
        public static string Build(string fileName, string main)
        {
            var folder = Path.GetDirectoryName(typeof(WixLogger).Assembly.Location);
            var parameters = new CompilerParameters(new[] { typeof(WixLogger).Assembly.Location }, Path.Combine(folder, fileName)) { GenerateExecutable = true };
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, "public static class Program { public static void Main(string[] args) { " + main + " } }");
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Output.Cast<string>()));
            return parameters.OutputAssembly;
        }
    }
}
