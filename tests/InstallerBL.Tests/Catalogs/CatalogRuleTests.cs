/*
 * Checks two product-catalog elements read from XML nodes. Labels chooses a label by culture, and
 * DependentProcesses reports which named processes are running. Node parses a string and returns
 * its root element, the form both Read methods take.
 */
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using Xunit;

namespace InstallerBL.Tests.Catalogs
{
    public class CatalogRuleTests
    {
        private static XmlNode Node(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void FindLabel_TakesTheCultureElseTheDefaultLanguage()
        {
            // Labels is read on its own, with null for both constructor arguments.
            var labels = new Labels(null, null);
            labels.Read(Node(@"<DisplayName><label lang=""de"">Antrieb</label><label lang=""en-US"">Drive</label></DisplayName>"));

            // de-DE matches the label for the neutral "de".
            Assert.Equal("Antrieb", labels.FindLabel(new CultureInfo("de-DE")));
            // fr-FR has no label of its own, so the en-US one, the default language, is returned.
            Assert.Equal("Drive", labels.FindLabel(new CultureInfo("fr-FR")));
        }

        [Fact]
        public void RunningProcesses_ListsOnlyTheRunningDependentProcesses()
        {
            // The test process's own name is certainly running; the second name is chosen to match
            // no process.
            string running = Process.GetCurrentProcess().ProcessName;
            var processes = new DependentProcesses(null, null, null);
            processes.Read(Node($@"<DependentProcesses><DependentProcess Name=""{running}""/><DependentProcess Name=""no_such_process_4711""/></DependentProcesses>"));

            Assert.True(processes.IsOneOrMoreProcessesRunning());
            // Only the running process is listed.
            Assert.Equal(running, Assert.Single(processes.RunningProcesses()).Name);
        }
    }
}
