/*
 * Checks the splash screen's download progress text. After DownloadStarted the content becomes a
 * download progress view model. SetUpgradeDownloadState takes total bytes, received bytes and
 * percent: 2048, 1024 and 50 show as 1 KB of 2 KB at 50 %. With total and percent null, only the
 * received byte count is shown.
 */
using InstallerBL.Application.Upgrade.Definitions;
using InstallerBL.Views.Dialogs;
using Xunit;

namespace InstallerBL.Tests.Dialogs
{
    public class SplashScreenDownloadTests
    {
        [Fact]
        public void DownloadProgressShowsBytesOfTotalAndPercent()
        {
            var splash = new SplashScreenViewModel(null, null, "", "Setup", default, "1.0", "IB");
            splash.SetUpgradeState(UpgradeStatus.DownloadStarted);
            var content = (SplashScreenDownloadProgressViewModel)splash.ContentViewModel;

            splash.SetUpgradeDownloadState(2048, 1024, 50);
            Assert.Equal("Downloading 1 KB / 2 KB (50 %)", content.ProgressText);

            splash.SetUpgradeDownloadState(null, 512, null);
            Assert.Equal("Downloading 512 Bytes", content.ProgressText);
        }
    }
}
