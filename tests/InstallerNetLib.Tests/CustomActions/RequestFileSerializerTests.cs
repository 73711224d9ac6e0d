/*
 * Round-trips an install request through RequestFileSerializer: the file name comes from
 * CustomActionsHelper, CreateInstallRequestFile writes the product fields into that file,
 * RestoreInstallRequestFile reads them back into data, and the file is deleted at the end.
 */
using System.IO;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Helpers;
using Xunit;

namespace InstallerNetLib.Tests.CustomActions
{
    public class RequestFileSerializerTests
    {
        [Fact]
        public void InstallRequestFileRoundTrips()
        {
            var fileName = new CustomActionsHelper().GetProductRequestFileName("InstallerNetLibTests", "My App", EnumCustomAction.InstallProducts);
            var serializer = new RequestFileSerializer();

            // The space in the product name becomes an underscore and the action name is appended,
            // so "My App" with InstallProducts gives "My_App_InstallProducts" before the
            // extension.
            Assert.Equal("DALTELIX-My_App_InstallProducts.wxl", Path.GetFileName(fileName));
            Assert.True(serializer.CreateInstallRequestFile(fileName, "Provider", "P1", "Publisher", "https://127.0.0.1/about", "My App",
                "My Bundle", "Sub", "2.0", "icon.ico", 1234, "UseCaseA;UseCaseB", "InstallerNetLibTests", "1.0"));
            Assert.True(serializer.RestoreInstallRequestFile(fileName, out var data));

            Assert.Equal("Install", data.Command);
            Assert.Equal("1.0", data.InstallerVersion);
            Assert.Equal("P1", data.Product.Uuid);
            Assert.Equal(1234, data.Product.EstimatedSize);
            Assert.Equal("UseCaseA;UseCaseB", data.Product.InstalledUseCases);
            File.Delete(fileName);
        }
    }
}
