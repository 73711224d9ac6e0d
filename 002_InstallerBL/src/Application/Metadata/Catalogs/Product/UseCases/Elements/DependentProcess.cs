/*
 * Reads one process entry into a name and a close mode, and looks up the running processes with
 * that name. Process.GetProcessesByName matches names without the extension, which is why the name
 * leaves out ".exe".
 */
using System;
using System.Diagnostics;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// A process of the product that must not run while it changes:
    /// <c>&lt;DependentProcess Name="studio" CloseMode="CloseMainWindow"/&gt;</c> (name without ".exe").
    /// </summary>
    public class DependentProcess : PayloadElement
    {
        public DependentProcess(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string Name { get; private set; }

        public ProcessCloseMode CloseMode { get; private set; }

        /// <summary>
        /// Takes a fresh snapshot on each call and returns an empty array when none is running.
        /// Processes can start or end between two calls.
        /// </summary>
        public Process[] FindRunningProcesses()
        {
            return Process.GetProcessesByName(Name);
        }

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            Name = FindRequiredXmlNodeAttributeInnerTextStringValue(nameof(DependentProcess), node, nameof(Name));
            // Kill is the default when the CloseMode attribute is missing.
            CloseMode = ProcessCloseMode.Kill;
            if (FindXmlNodeAttributeInnerXmlStringValue(node, nameof(CloseMode), out var closeMode))
            {
                // Parsing ignores case, so "closemainwindow" gives CloseMainWindow. A value that
                // names no member makes Enum.Parse throw ArgumentException out of ReadContent.
                CloseMode = (ProcessCloseMode)Enum.Parse(typeof(ProcessCloseMode), closeMode, true);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
