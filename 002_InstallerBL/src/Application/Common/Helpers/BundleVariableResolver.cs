/*
 * Expands bracketed word tokens in text with values looked up from the install engine.
 */
using System.Text.RegularExpressions;
using InstallerInterfacesNetLib.WindowsInstaller;

namespace InstallerBL.Application.Common.Helpers
{
    /// <summary>
    /// Replaces Burn variable references such as "[ProgramFiles64Folder]" with their values.
    /// </summary>
    public class BundleVariableResolver
    {
        /// <summary>
        /// Matches one or more word characters in square brackets; the capture group is the
        /// variable name without the brackets.
        /// </summary>
        private static readonly Regex Placeholder = new Regex(@"\[(\w+)\]");

        public BundleVariableResolver(IInstallEngineWrapper installEngineWrapper)
        {
            InstallEngineWrapper = installEngineWrapper;
        }

        private IInstallEngineWrapper InstallEngineWrapper { get; }

        public string ResolvePlaceholders(string originalText)
        {
            if (string.IsNullOrEmpty(originalText) || InstallEngineWrapper == null)
            {
                return originalText;
            }

            // Each token is replaced once and never rescanned. A variable the engine returns null
            // for becomes empty, so "C:\[Unknown]\App" turns into "C:\\App".
            return Placeholder.Replace(originalText, m => InstallEngineWrapper.GetBurnVariable(m.Groups[1].Value) ?? string.Empty);
        }
    }
}
