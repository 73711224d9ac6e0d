namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
    using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
    using InstallerBL.Application.Metadata.Catalogs.Common;
    using InstallerBL.Application.Metadata.Catalogs.Conditions;
    using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
    using InstallerBL.Application.Metadata.Catalogs.Topics;
    using InstallerBL.Application.Metadata.Interfaces;
    using InstallerNetLib.Definitions;
    using InstallerNetLib.Helpers;
    using InstallerNetLib.Logging;

    /// <summary>
    /// Defines the <see cref="Header" />.
    /// </summary>
    public class Header : PayloadElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Header"/> class.
        /// </summary>
        /// <param name="errorManagerEvents"></param>
        /// <param name="parent">The base view model.</param>
        /// <param name="mediaReader"></param>
        public Header(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader) : base(errorManagerEvents, parent, mediaReader)
        {
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Instantiates: {this}");
        }

        /// <summary>
        /// Gets or sets the ComponentTopics.
        /// </summary>
        public ComponentTopics ComponentTopics { get; set; }

        /// <summary>
        /// Gets or sets the Notes.
        /// </summary>
        public Notes Notes { get; set; }

        /// <summary>
        /// Gets or sets the Conditions.
        /// </summary>
        public UseCaseConditions Conditions { get; set; }

        /// <summary>
        /// the DependentProcesses.
        /// </summary>
        public DependentProcesses Processes { get; set; }

        /// <summary>
        /// Read the product xml node.
        /// </summary>
        /// <param name="node">The node.</param>
        public override void Read(XmlNode node)
        {
            // Overridden so only the known child sections are read, not the base read sequence.
            ReadContent(node);
        }

        /// <summary>
        /// Read the product xml sub nodes.
        /// </summary>
        /// <param name="node">The node.</param>
        protected override void ReadContent(XmlNode node)
        {
            if (node != null)
            {
                // A repeated tag replaces the earlier section, so the last occurrence wins;
                // unknown tags are ignored.
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == InstallerConstants.InstallerCatalogDependentProcessesTagname)
                    {
                        // Sections are created with this header as parent, unlike the top-level
                        // use case refs.
                        var dependentProcesses = new DependentProcesses(ErrorManagerEvents, this, MediaReader);
                        dependentProcesses.Read(childNode);
                        this.Processes = dependentProcesses;
                    }
                    else if (childNode.Name == InstallerConstants.InstallerCatalogNotesTagname)
                    {
                        var notes = new Notes(ErrorManagerEvents, this, MediaReader);
                        notes.Read(childNode);
                        this.Notes = notes;
                    }
                    else if (childNode.Name == InstallerConstants.InstallerConditionsTagname)
                    {
                        var conditions = new UseCaseConditions(ErrorManagerEvents, this, MediaReader);
                        conditions.Read(childNode);
                        this.Conditions = conditions;
                    }
                    else if (childNode.Name == InstallerConstants.ComponentTopicsTagname)
                    {
                        // Assigned before reading, so the property is already set even if reading
                        // stops part-way.
                        this.ComponentTopics = new ComponentTopics(ErrorManagerEvents, this, MediaReader);
                        this.ComponentTopics.Read(childNode);
                    }
                }
            }
        }

        /// <summary>
        /// Check for presents of one of the given processes in process list already running.
        /// </summary>
        /// <returns>True if any process found running, else false.</returns>
        public bool IsProcessRunning()
        {
            var isProcessRunning = false;
            // A header without a dependent processes section is logged as an error and reported as
            // nothing running.
            if (this.Processes != null)
            {
                isProcessRunning = this.Processes.IsOneOrMoreProcessesRunning();
            }
            else
            {
                WixLogger.Error($"{GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name)} " +
                                 $"Processes == null!!");
            }

            return isProcessRunning;
        }

        /// <summary>
        /// Tries to close all processes from product ref processes list, which are running.
        /// </summary>
        /// <returns>True if end processes are running, else false.</returns>
        public bool CloseRunningProcesses()
        {
            // Without a dependent processes section nothing is closed and false is returned, with
            // no log entry.
            bool running = false;
            if (this.Processes != null)
            {
                // The return value comes straight from the process list, whose result indicates
                // processes still running.
                running = this.Processes.CloseRunningProcesses();
            }

            return running;
        }

        /// <summary>
        /// Returns a list of running processes which exists in process list.
        /// </summary>
        /// <returns>The  list of running processes.</returns>
        public List<DependentProcess> GetRunningProcessesList()
            {
                // Returns null, not an empty list, when no dependent processes section was read,
                // so callers must check for null.
                List<DependentProcess> runningProcessesList = null;
                if (this.Processes != null)
                {
                    runningProcessesList = this.Processes?.RunningProcesses();
                }
                else
                {
                    WixLogger.Error($"{GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name)} " +
                                     $"Processes == null!!");
                }

                return runningProcessesList;
            }

            /// <summary>
            /// Returns the class and method details.
            /// </summary>
            /// <param name="methodName">The method name.</param>
            /// <returns>A message as a string.</returns>
            private string GetClassMethodInfo(string methodName)
            {
                // Used to prefix error log entries with this type and method name.
                return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
            }
    }
}
