/*
 * Lays out the product bootstrapper's packages in two stages around one temporary folder under the
 * temp path. PrepareCommand points the product bootstrapper's command line at that folder. Layout
 * then copies the folder to the target directory, adds the installer and the offline marker, and
 * deletes the folder whether or not the copy succeeded. Cleanup separately removes the extracted
 * product bootstrapper.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using InstallerBL.Application;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Commandline;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBootstrapperUI.Application.Layout
{
    /// <summary>
    /// Layout (/layout [dir]): the product bootstrapper lays its packages out into a temporary
    /// folder; on success they are copied with the installer and the offline marker to the layout
    /// directory.
    /// </summary>
    public class LayoutManager
    {
        public LayoutManager(IErrorManagerEvents errorManagerEvents, IInstallEngineWrapper installEngineWrapper, IMediaReader mediaReader)
        {
            ErrorManagerEvents = errorManagerEvents;
            InstallEngineWrapper = installEngineWrapper;
            MediaReader = mediaReader;
            // A random name, fixed for the life of this instance, so PrepareCommand and Layout
            // refer to the same folder; it is not created here.
            TemporaryLayoutDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        private IErrorManagerEvents ErrorManagerEvents { get; }
        private IInstallEngineWrapper InstallEngineWrapper { get; }
        private IMediaReader MediaReader { get; }

        public string TemporaryLayoutDirectory { get; }

        /// <summary>
        /// Started from a layout, the product bootstrapper lies beside the installer.
        /// </summary>
        public bool FindPathOfExecutable(out string executablePath)
        {
            // A null source folder gives a file name relative to the current directory.
            executablePath = Path.Combine(InstallEngineWrapper.OriginalSourceFolder ?? string.Empty, InstallerVariables.InstallerCompactName + ".exe");
            return File.Exists(executablePath);
        }

        /// <summary>
        /// Replaces the inherited "/layout [dir]" by the temporary layout folder.
        /// </summary>
        public void PrepareCommand(WixBootstrapperApplication application, ref string commandLine)
        {
            // Removes the switch, written with "/" or "-" in any case, and its argument if one
            // follows: a quoted string or a word not starting with "/" or "-". Example: `/q
            // /layout "D:\My Out" /log x` becomes `/q  /log x`, while `/layout /q` loses only
            // `/layout`.
            commandLine = Regex.Replace(commandLine, "[/-]" + InstallerConstants.LayoutCommand + "(\\s+(\"[^\"]*\"|[^\\s/-]\\S*))?", string.Empty, RegexOptions.IgnoreCase);
            Tokenizer.AddMissingTokenWithOneArgument(InstallerConstants.LayoutCommand, TemporaryLayoutDirectory, ref commandLine);
        }

        public bool Layout()
        {
            // Stays false if any step throws; the exception is logged, not rethrown.
            bool result = false;
            try
            {
                string target = MediaReader.GetTargetLayoutDirectory();
                CopyDirectory(TemporaryLayoutDirectory, target);

                // Keeps the installer's own file name in the target; a copy already there is left
                // as it is.
                string installer = Path.Combine(target, Path.GetFileName(InstallEngineWrapper.OriginalSource));
                if (!File.Exists(installer))
                {
                    File.Copy(InstallEngineWrapper.OriginalSource, installer);
                }

                MediaReader.AddLayoutModeFileToDirectory(target);
                result = true;
            }
            catch (Exception exception)
            {
                WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), exception);
            }

            // Runs after success and failure alike, so the temporary layout does not outlive this
            // call.
            DeleteTemporaryFiles();
            return result;
        }

        public void DeleteTemporaryFiles()
        {
            if (Directory.Exists(TemporaryLayoutDirectory))
            {
                DirHelper.DeleteDirectoryRecursive(TemporaryLayoutDirectory);
            }
        }

        /// <summary>
        /// Removes the product bootstrapper extracted to %TEMP%.
        /// </summary>
        public void Cleanup()
        {
            string extractFolder = Path.Combine(Path.GetTempPath(), InstallerConstants.ProductBootstrapperName);
            if (Directory.Exists(extractFolder))
            {
                DirHelper.DeleteDirectoryRecursive(extractFolder);
            }
        }

        private static void CopyDirectory(string source, string target)
        {
            // Creates the target if it is missing, overwrites files and copies subfolders
            // recursively; a missing source throws, which Layout catches.
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }

            foreach (string directory in Directory.GetDirectories(source))
            {
                CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
            }
        }

        private string GetClassMethodInfo(string methodName) => ReflectHelper.GetClassMethodInfo(GetType(), methodName);
    }
}
