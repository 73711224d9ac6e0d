/*
 * Pulls the product bootstrapper executable out of an installer bundle and leaves a single copy of
 * it in a fixed temp folder. ExtractProductBootstrapper extracts one component of the embedded
 * ProductBootstrapper.msi into a randomly named temp folder. MoveProductInstallerToFixTempFolder
 * then searches that folder depth-first for the file named after
 * InstallerVariables.InstallerCompactName plus .exe, copies it to a temp subfolder named by
 * InstallerConstants.ProductBootstrapperName and deletes the random folder. The resulting path
 * comes back through an out parameter, and exceptions are logged rather than rethrown.
 */
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace InstallerBL.Application.Bootstrapper.InstallerBootstrapper.Extract.ProductBootstrapper
{
    public class ProductBootstrapperExtractor
    {
        public bool ExtractProductBootstrapper(string bundlePath, out string resultingFilePath)
        {
            bool result = false;
            // Callers get an empty path whenever extraction or the search fails; only a successful
            // copy replaces it.
            resultingFilePath = string.Empty;

            try
            {
                // GetRandomFileName yields a new name on each call, so each run extracts into its
                // own folder under the temp path.
                string workingFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                string methodName = MethodBase.GetCurrentMethod()?.Name;
                LogMessage(methodName, $"Defined working folder '{workingFolder}'");

                // ProductBootstrapper.msi
                List<string> componentsOfTheApp = new List<string>{"FT_ProductBootstrapper"};
                // When this returns false, the search and copy step is skipped and false is
                // returned as is.
                result = new MsiFileExtractor().ExtractComponent(
                    bundlePath,
                    workingFolder,
                    "ProductBootstrapper.msi",
                    componentsOfTheApp,
                    "CMP_ProductBootstrapperExe");

                if (result)
                {
                    result = MoveProductInstallerToFixTempFolder(workingFolder, out resultingFilePath);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from extraction, search, copy or cleanup are logged and swallowed
                // here, and result keeps whatever value it last held.
                WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), ex);
            }
            return result;
        }

        /// <summary>
        /// Searches the extracted product installer and copies it to a fixed temp folder.
        /// </summary>
        /// <param name="workingFolder">Under this folder the files were extracted to.</param>
        /// <returns>True if the product installer was found.</returns>
        private bool MoveProductInstallerToFixTempFolder(string workingFolder, out string newResultingFilePath)
        {
            string productInstallerFilename = InstallerVariables.InstallerCompactName + $".exe";
            LogMessageFileToSearchFor(MethodBase.GetCurrentMethod()?.Name, productInstallerFilename, workingFolder);
            string methodName = MethodBase.GetCurrentMethod()?.Name;
            // The name comparison is exact and case-sensitive, and the out path stays empty when
            // nothing matches.
            bool result = FindFilePathUnderRoot(workingFolder, productInstallerFilename, out string resultingFilePath);

            LogMessageResultingLocation(methodName, result, resultingFilePath);
            // The copy is attempted only when the search succeeded, and the working folder is removed
            // afterwards, so the fixed folder holds the only copy.
            newResultingFilePath = result ? MoveToFixTempFolder(resultingFilePath, productInstallerFilename) : string.Empty;
            DirHelper.DeleteDirectoryRecursive(new DirectoryInfo(workingFolder));
            return result;
        }

        /// <summary>
        /// Returns the path of the copy. The fixed folder is emptied by deleting and recreating it
        /// before the copy, because File.Copy without an overwrite flag throws when the target file
        /// already exists. This also removes leftovers from an earlier run.
        /// </summary>
        private static string MoveToFixTempFolder(string resultingFilePath, string installerFilename)
        {
            string folder = Path.Combine(Path.GetTempPath(), InstallerConstants.ProductBootstrapperName);
            DirHelper.MakeSureDirectoryExists(folder);
            DirHelper.DeleteDirectoryRecursive(new DirectoryInfo(folder));
            DirHelper.MakeSureDirectoryExists(folder);
            File.Copy(resultingFilePath, Path.Combine(folder, installerFilename));
            return Path.Combine(folder, installerFilename);
        }

        /// <summary>
        /// Depth-first search: files directly in rootPath are checked first, then each subdirectory
        /// is searched recursively in the order GetDirectories returns, and the first hit wins. For
        /// example, with both root/App.exe and root/sub/App.exe present, root/App.exe is returned.
        /// With no match anywhere, the result is false and foundFilePath ends as an empty string,
        /// because every recursive call resets it before searching.
        /// </summary>
        private bool FindFilePathUnderRoot(string rootPath, string filenameToSearchFor, out string foundFilePath)
        {
            bool result = false;
            foundFilePath = string.Empty;
            DirectoryInfo dirInfo = new DirectoryInfo(rootPath);
            FileInfo[] files = dirInfo.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                if (fileInfo.Name == filenameToSearchFor)
                {
                    foundFilePath = fileInfo.FullName;
                    result = true;
                    break;
                }
            }

            if (!result)
            {
                DirectoryInfo[] directories = dirInfo.GetDirectories();
                foreach (DirectoryInfo directoryInfo in directories)
                {
                    result = FindFilePathUnderRoot(directoryInfo.FullName, filenameToSearchFor, out foundFilePath);
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        private void LogMessage(string methodName, string message)
        {
            // The null-coalescing guard passes an empty prefix when no class-method text is
            // produced.
            WixLogger.Print(GetClassMethodInfo(methodName) ?? "", message);
        }

        private void LogMessageResultingLocation(string methodName, bool result, string resultingFilePath)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Result = {result} Resulting location for extracted ProductBootstrapper here: '{resultingFilePath}'");
        }

        private void LogMessageFileToSearchFor(string methodName, string installerFilename, string workingFolder)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"ProductBootstrapper " +
                                                                       $"filename to search for: '{installerFilename}' in folder under {workingFolder}");
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
