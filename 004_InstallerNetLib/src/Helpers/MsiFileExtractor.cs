/*
 * Extracts the files of one named component from an MSI package embedded in a WiX bundle
 * executable. ExtractComponent unbinds the bundle into a random temp folder and opens the MSI from
 * its AttachedContainer subfolder. It then rewrites the Feature table so requested features get
 * level 1 and all others level 100, and points APPLICATIONFOLDER at the target folder. Next it
 * opens an installer session and extracts the File-table keys of matching components from each
 * feature whose level is 1. Unbind failures are logged and turn into false, while exceptions
 * raised while working on the MSI propagate to the caller.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller.Package;
using Microsoft.Tools.WindowsInstallerXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Helpers
{
    /// <summary>
    /// Extract MSI files from WiX bundle (exe) to target folder
    /// </summary>
    public class MsiFileExtractor
    {
        /// <summary>
        /// HandleFeature extracts only features whose Level equals exactly this value. When
        /// featuresToInclude is empty the Feature table is left unchanged, so only features already
        /// at level 1 in the package are used.
        /// </summary>
        const int LevelBeingExtracted = 1;       // WiX feature is 'Local'
        const int LevelNotBeingExtracted = 100;  // WiX feature is Absent

        /// <summary>
        /// Extract component files from bundle (executable) to target folder
        /// </summary>
        /// <param name="bundlePath">Path to bundle (executable)</param>
        /// <param name="targetFolder">Output folder for extraced files</param>
        /// <param name="msiName">Name of msi inside bundle</param>
        /// <param name="featuresToInclude">List of WiX features to be extracted</param>
        /// <param name="componentToExtract">Name of component to be extracted</param>
        /// <returns>True on success, otherwise false</returns>
        public bool ExtractComponent(
            string bundlePath, string targetFolder, string msiName,
            List<string> featuresToInclude, string componentToExtract)
        {
            // The path is only composed here; nothing in this class creates the folder before
            // Unbind writes into it.
            var workingFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var res = ExtractMsiFromBundle(bundlePath, workingFolder);
            if (res)
            {
                res = ExtractFilesFromMsi(workingFolder, targetFolder, msiName, featuresToInclude, componentToExtract);
                // Runs only after a successful unbind, once the MSI work has returned rather than
                // thrown.
                CleanupWorkingFolder(workingFolder);
            }
            return res;
        }

        void CleanupWorkingFolder(string workingDir)
        {
            // Read-only attributes are cleared first because a recursive delete fails on read-only
            // files.
            DirHelper.RemoveReadOnlyInDirectoryRecursive(workingDir);
            DirHelper.DeleteDirectoryRecursive(new DirectoryInfo(workingDir));
        }

        bool ExtractMsiFromBundle(string bundlePath, string workingFolder)
        {
            var res = false;
            Unbinder unbinder = null;
            try
            {
                unbinder = new Unbinder();
                // Routes the unbinder's diagnostic messages to the log through
                // LogMessageUnbindEvent.
                unbinder.Message += LogMessageUnbindEvent;
                LogMessageUnbinding(MethodBase.GetCurrentMethod()?.Name, bundlePath, workingFolder);
                // Unbinding the bundle leaves the embedded packages under an AttachedContainer
                // subfolder of workingFolder, which ExtractFilesFromMsi relies on.
                unbinder.Unbind(bundlePath, OutputType.Bundle, workingFolder);
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Successfully unbound '{bundlePath}' '{workingFolder}'");
                res = true;
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            finally
            {
                // Runs whether Unbind succeeded or threw; the null-conditional covers a failure
                // inside the Unbinder constructor, before unbinder was assigned.
                unbinder?.DeleteTempFiles();
            }
            return res;
        }

        bool ExtractFilesFromMsi(string workingDir, string targetFolder, string msiName,
            List<string> featuresToInclude, string componentToExtract)
        {
            var attachedContainerFolder = Path.Combine(workingDir, "AttachedContainer");
            // msiName must match the package file name exactly as it appears inside the attached
            // container.
            var msiPath = Path.Combine(attachedContainerFolder, msiName);

            var res = DirHelper.MakeSureDirectoryExists(targetFolder);
            if (res)
            {
                // Transact mode keeps table edits pending until Commit, which the feature and
                // directory update methods call before the session is opened.
                using (
                    var msiPackage = new InstallPackage(msiPath, DatabaseOpenMode.Transact)
                    {
                        // all extracted files will be located in this directory
                        WorkingDirectory = targetFolder
                    })
                {
                    HandleMsiPackage(msiPackage, targetFolder, featuresToInclude, componentToExtract);
                }
            }
            else
            {
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Target folder '{targetFolder}' could not be created.");
            }
            // The AttachedContainer folder is deleted whatever res is; the rest of the working
            // folder is removed later by CleanupWorkingFolder.
            DirHelper.DeleteDirectoryRecursive(new DirectoryInfo(attachedContainerFolder));
            return res;
        }

        void HandleMsiPackage(InstallPackage msiPackage, string targetFolder, List<string> featuresToInclude, string componentToExtract)
        {
            // Both table updates are committed before Installer.OpenPackage, so the session is
            // opened on the modified Directory and Feature tables.
            UpdateMSIDirectoryTableToUseFolder(msiPackage, targetFolder);
            UpdateMSIFeatureTableToSetFeaturesToExtract(msiPackage, featuresToInclude);
            // The second argument asks the installer to ignore the machine's installed state while
            // evaluating the package.
            using (var session = Installer.OpenPackage(msiPackage, true))
            {
                ExtractPackageFiles(session, msiPackage, componentToExtract);
                // Removes a WITEMP subfolder of the target folder if one is present after
                // extraction.
                CleanUpWiTemp(targetFolder);
            }
            msiPackage.Close();
        }

        void ExtractPackageFiles(Session session, InstallPackage msiPackage, string componentToExtract)
        {
            // Each qualifying feature triggers its own ExtractFiles call, so a component shared by
            // two level-1 features is extracted once per feature.
            foreach (var feature in session.Features)
            {
                HandleFeature(session, msiPackage, feature, componentToExtract);
            }
        }

        void HandleFeature(Session session, InstallPackage msiPackage, FeatureInfo feature, string componentToExtract)
        {
            int level;
            // The level is read from the package's Feature table, which
            // UpdateMSIFeatureTableToSetFeaturesToExtract has just rewritten, not from the
            // session.
            var foundLevel = FindLevelOfFeature(msiPackage, feature, out level);
            if (foundLevel && IsFeatureToBeExtracted(level))
            {
                ExtractComponent(session, msiPackage, feature, componentToExtract);
            }
        }

        /// <summary>
        /// Chains three lookups: FeatureComponents rows for the feature, session components with
        /// those names, then File keys of the one whose name equals componentToExtract. For
        /// example, feature F with components A and B, and "B" owning files f1 and f2, yields [f1,
        /// f2].
        /// </summary>
        void ExtractComponent(Session session, InstallPackage msiPackage,
            FeatureInfo feature, string componentToExtract)
        {
            List<string> fileKeysToExtract = new List<string>();
            var featureComponents = FindFeatureComponents(msiPackage, feature);
            IEnumerable<ComponentInfo> componentsToExtract;
            var found = FindFeatureComponentInfos(session, featureComponents, out componentsToExtract);

            if (found)
            {
                foreach (var cp in componentsToExtract)
                {
                    if (cp.Name == componentToExtract)
                    {
                        foreach (var fileKey in FindComponentFileKeys(msiPackage, cp))
                        {
                            // Removes duplicate keys within this one feature's list; lists built
                            // for other features are separate.
                            if (!fileKeysToExtract.Contains(fileKey))
                            {
                                fileKeysToExtract.Add(fileKey);
                            }
                        }
                    }
                }
            }
            // Called even when no key matched, in which case the list passed is empty.
            msiPackage.ExtractFiles(fileKeysToExtract);
        }

        void UpdateMSIFeatureTableToSetFeaturesToExtract(InstallPackage database, List<string> featuresToInstall)
        {
            // An empty list leaves every feature level unchanged and skips the Commit.
            if (featuresToInstall.Count > 0)
            {
                List<string> allAvailableFeatures;
                var found = FindFeatureList(database, out allAvailableFeatures);
                if (found)
                {
                    foreach (var feature in allAvailableFeatures)
                    {
                        if (IsFeatureToInstall(featuresToInstall, feature))
                        {
                            SetFeatureToBeExtracted(database, feature);
                        }
                        else
                        {
                            SetFeatureNotToBeExtracted(database, feature);
                        }
                    }
                }
                else
                {
                    // Not caught in this class, so a package without a Feature table makes the
                    // public ExtractComponent throw instead of returning false.
                    throw new SyntaxErrorException("Feature table not found");
                }
                // Writes all level changes at once, after every feature has been updated.
                database.Commit();
            }
        }

        void SetFeatureToBeExtracted(InstallPackage database, string feature)
        {
            // The record's field order matches the query's placeholders: Record(1, "Main") runs
            // UPDATE Feature SET Level = 1 WHERE Feature = 'Main'.
            using (var record = new Record(LevelBeingExtracted, feature))
            {
                UpdateFeatureLevel(database, record);
            }
        }

        void SetFeatureNotToBeExtracted(InstallPackage database, string feature)
        {
            using (var record = new Record(LevelNotBeingExtracted, feature))
            {
                UpdateFeatureLevel(database, record);
            }
        }

        bool FindFeatureComponentInfos(Session session, IList<string> featureComponents, out IEnumerable<ComponentInfo> componentsToExtract)
        {
            var found = false;
            componentsToExtract = null;
            if (session != null)
            {
                // The query is deferred and runs when ExtractComponent enumerates it; found is
                // true whenever a session exists, even if no component matches.
                componentsToExtract = session.Components.Where(cp => featureComponents.Contains(cp.Name));
                found = true;
            }
            return found;
        }

        bool IsFeatureToInstall(List<string> featuresToInstall, string feature)
        {
            return featuresToInstall.Contains(feature);
        }

        bool IsFeatureToBeExtracted(int level)
        {
            return level == LevelBeingExtracted;
        }

        IList<string> FindComponentFileKeys(InstallPackage msiPackage, ComponentInfo installableComponent)
        {
            using (var record = new Record(installableComponent.Name))
            {
                // The record's single field binds to the one ? placeholder; the returned File keys
                // are the identifiers ExtractFiles expects.
                return msiPackage.ExecuteStringQuery(
                    "SELECT `File` FROM `File` WHERE `Component_` = ?", record);
            }
        }

        IList<string> FindFeatureComponents(InstallPackage msiPackage, FeatureInfo feature)
        {
            using (var record = new Record(feature.Name))
            {
                return msiPackage.ExecuteStringQuery(
                    "SELECT `Component_` FROM `FeatureComponents` WHERE `Feature_` = ?", record);
            }
        }

        bool FindLevelOfFeature(InstallPackage msiPackage, FeatureInfo feature, out int featureLevel)
        {
            var found = false;
            featureLevel = 0;
            IList<int> levelOfFeature;
            using (var record = new Record(feature.Name))
            {
                // Feature is the table's key column, so at most one row is expected and the first
                // one is taken.
                levelOfFeature = msiPackage.ExecuteIntegerQuery(
                    "SELECT `Level` FROM `Feature` WHERE `Feature` = ?", record);
            }
            if (levelOfFeature != null && levelOfFeature.Count > 0)
            {
                featureLevel = levelOfFeature.First();
                found = true;
            }
            return found;
        }

        bool FindFeatureList(InstallPackage database, out List<string> features)
        {
            var found = false;
            features = new List<string>();
            // Checking for the table first lets a missing table be reported through the return
            // value rather than a failing query.
            if (database.Tables.Contains("Feature"))
            {
                features.AddRange(database.ExecuteStringQuery("SELECT `Feature` FROM `Feature`"));
                found = true;
            }
            return found;
        }

        static void UpdateFeatureLevel(InstallPackage database, Record record)
        {
            database.Execute("UPDATE `Feature` SET `Level` = ? WHERE `Feature` = ?", record);
        }

        /// <summary>
        /// Directory that is used by extraction is APPLICATIONFOLDER when it's there.
        /// This method sets it to folder given in function parameter.
        /// </summary>
        /// <param name="msiPackage"></param>
        /// <param name="targetFolder"></param>
        void UpdateMSIDirectoryTableToUseFolder(InstallPackage msiPackage, string targetFolder)
        {
            // all extracted files will be located in this directory
            msiPackage.WorkingDirectory = targetFolder;  // msi specific

            string directory = "APPLICATIONFOLDER";
            if (msiPackage.Directories.ContainsKey(directory))
            {
                // Update well known file directory.
                var record = new Record(".", directory);
                // A DefaultDir of "." makes the directory resolve to its parent instead of adding
                // its own folder level, so files under APPLICATIONFOLDER land directly in the
                // resolved target path.
                msiPackage.Execute("UPDATE `Directory` SET `DefaultDir` = ? WHERE `Directory` = ?", record);
            }
            // Recomputes the package's directory paths from the edited table and the new
            // WorkingDirectory, then persists the change.
            msiPackage.UpdateDirectories();
            msiPackage.Commit();
        }

        void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }


        void LogMessage(string methodName, string message)
        {
            WixLogger.Print(GetClassMethodInfo(methodName) ?? "", message);
        }

        void LogMessageUnbindEvent(object sender, MessageEventArgs e)
        {
            // Uses this handler's own name as the logging context, because the event carries no
            // caller name.
            var methodName = MethodBase.GetCurrentMethod()?.Name;
            WixLogger.Info(GetClassMethodInfo(methodName), $"MESSAGE: ID: {e.Id}, LEVEL: {e.Level}, RESOURCE: {e.ResourceName}, LINES: {e.SourceLineNumbers}");
        }

        void LogMessageUnbinding(string methodName, string bundlePath, string workingFolder)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Unbinding '" + bundlePath + "' to working folder '" + workingFolder + "'");
        }

        string GetClassMethodInfo(string methodName)
        {
            // GetType() returns the runtime type, so a derived class would appear under its own
            // name in log entries.
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        void CleanUpWiTemp(string targetFolder)
        {
            if (targetFolder != null)
            {
                // Only this fixed subfolder name is removed; anything else left in the target
                // folder stays.
                var witempFolder = Path.Combine(targetFolder, "WITEMP");
                if (Directory.Exists(witempFolder))
                {
                    DirHelper.RemoveReadOnlyInDirectoryRecursive(new DirectoryInfo(witempFolder));
                    DirHelper.DeleteDirectoryRecursive(witempFolder);
                }
            }
        }
    }
}
