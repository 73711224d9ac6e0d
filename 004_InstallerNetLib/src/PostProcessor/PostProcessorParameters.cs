/*
 * Carries the two keep options that PostProcessorManager.StartInternalPreProcessing copies into
 * its own properties; logs default to kept after uninstall, while the download cache defaults to
 * not kept.
 */
using System.Text;

namespace InstallerNetLib.PostProcessor
{
    public class PostProcessorParameters
    {
        public PostProcessorParameters()
        {
            KeepLogAfterUninstall = true;
        }
        public bool KeepLogAfterUninstall { get; set; }
        public bool KeepDownloadCacheAfterInstallation { get; set; }

        public override string ToString()
        {
            var str = new StringBuilder();
            str.Append($"KeepLogAfterUninstall = {KeepLogAfterUninstall}");
            str.Append($"KeepDownloadCacheAfterInstallation = {KeepDownloadCacheAfterInstallation}");
            return str.ToString();
        }
    }
}
