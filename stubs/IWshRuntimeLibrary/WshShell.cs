// Stands in for WshShell of the Windows Script Host Object Model (COM "WScript.Shell", interop
// IWshRuntimeLibrary), which no package serves. Where WScript.Shell is registered, Save hands the
// shortcut to it; elsewhere it writes the shortcut's fields as "Name=value" lines.
using System;
using System.IO;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public string Description { get; set; }
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            var shellType = Environment.OSVersion.Platform == PlatformID.Win32NT ? Type.GetTypeFromProgID("WScript.Shell") : null;
            if (shellType == null)
            {
                File.WriteAllLines(FullName, new[] { "[Shortcut]", $"{nameof(Description)}={Description}", $"{nameof(TargetPath)}={TargetPath}", $"{nameof(WorkingDirectory)}={WorkingDirectory}" });
                return;
            }
            var shell = Activator.CreateInstance(shellType);
            var link = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { FullName });
            var linkType = link.GetType();
            linkType.InvokeMember(nameof(Description), BindingFlags.SetProperty, null, link, new object[] { Description });
            linkType.InvokeMember(nameof(TargetPath), BindingFlags.SetProperty, null, link, new object[] { TargetPath });
            linkType.InvokeMember(nameof(WorkingDirectory), BindingFlags.SetProperty, null, link, new object[] { WorkingDirectory });
            linkType.InvokeMember(nameof(Save), BindingFlags.InvokeMethod, null, link, null);
        }
    }
}
