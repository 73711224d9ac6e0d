/*
 * Shared base for the command-line commands. It holds the names a command answers to, the raw
 * arguments collected for it, the products it selects, and the launch action and application
 * interface the caller sets on it. A caller matches an argument with CanHandle, gets a fresh
 * instance from CreateCommand, feeds it arguments through AddArgument and then calls Execute; the
 * base versions of CreateCommand and Execute do nothing. Helpers build file paths next to the
 * bundle source, write the console output file, and read or write XML through XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class CommandBase
    {
        private List<string> _arguments;
        private List<string> _commandNames;
        protected CommandLineConsoleOutput _commandLineConsoleOutput;

        public virtual int MinimumNumberOfArguments { get; protected set; } = 1;

        public virtual int MaximumNumberOfArguments { get; protected set; } = 1;

        /// <summary>
        /// Without a console output object, every console write in this class and its subclasses is
        /// skipped through the null-conditional calls.
        /// </summary>
        protected CommandBase(IErrorManagerEvents errorManagerEvents, bool runInGuiMode = false)
        {
            ErrorManagerEvents = errorManagerEvents;
            Products = new List<ProductSerializer>();
            RunInGuiMode = runInGuiMode;
        }

        protected CommandBase(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput, bool runInGuiMode = false)
        {
            ErrorManagerEvents = errorManagerEvents;
            _commandLineConsoleOutput = commandLineConsoleOutput;
            Products = new List<ProductSerializer>();
            RunInGuiMode = runInGuiMode;
        }

        protected IErrorManagerEvents ErrorManagerEvents { get; }

        public bool RunInGuiMode { get; set; }

        /// <summary>
        /// CommandNames and Arguments are created lazily on first read, so callers never see them
        /// as null.
        /// </summary>
        public List<string> CommandNames => _commandNames ?? (_commandNames = new List<string>());

        public List<string> Arguments => _arguments ?? (_arguments = new List<string>());

        public IApplicationInterface AppInterface { get; set; }

        public List<ProductSerializer> Products { get; set; }

        public bool CommandCompleted { get; set; }

        public virtual bool MainLaunchAction { get; protected set; }

        public EventHandler CommandCompletedEventHandler { get; set; }

        public LaunchAction LaunchAction { get; set; }

        public bool OnCommandLine { get; set; }

        /// <summary>
        /// Add command name.
        /// </summary>
        public void AddCommandName(string commandName)
        {
            CommandNames.Add(commandName);
        }

        /// <summary>
        /// Check if can handle the argument.
        /// </summary>
        public bool CanHandle(string argument)
        {
            bool canHandle = false;

            // Returns true at the first registered name that CommandLineHelper matches, so a
            // command with several names needs only one hit. With no names registered the result
            // is false.
            foreach (var commandName in CommandNames)
            {
                if (CommandLineHelper.ArgumentContainsCommand(argument, commandName))
                {
                    canHandle = true;
                    break;
                }
            }

            return canHandle;
        }

        /// <summary>
        /// The command is valid.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Create a new instance of the command.
        /// </summary>
        public virtual CommandBase CreateCommand()
        {
            // Subclasses return a new instance built with the same error manager and console
            // output, so each use gets its own arguments and products. The base returns null.
            return null;
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public virtual void Execute()
        {
            return;
        }

        public void InitializeOutput()
        {
            // Resets the console output file by writing empty text without appending. With no
            // console output object it does nothing.
            WriteToConsoleFile(String.Empty, false);
        }

        /// <summary>
        /// Add argument.
        /// </summary>
        public void AddArgument(string argument)
        {
            Arguments.Add(argument);
        }

        /// <summary>
        /// Arguments as string.
        /// </summary>
        public string ArgumentsAsString()
        {
            StringBuilder result = new StringBuilder();

            foreach (var argument in Arguments)
            {
                // Each argument is quoted and followed by a space, so a and b give "a" "b" with a
                // trailing space. No arguments give an empty string.
                result.Append("\"" + argument + "\" ");
            }

            return result.ToString();
        }

        /// <summary>
        /// Write to console file.
        /// </summary>
        protected void WriteToConsoleFile(string output, bool append)
        {
            _commandLineConsoleOutput?.WriteToConsoleFile(output, append);
        }

        /// <summary>
        /// Serialize data to XML file.
        /// </summary>
        protected void SerializeObjectGraph<T>(string filepath, T objectToSerialize)
        {
            WixLogger.Info(GetType().Name+"::"+MethodBase.GetCurrentMethod().Name, "Delete file = '" + filepath + "'");
            // Any existing file is removed first, then the object is written as indented UTF-8
            // XML. Serializer and IO exceptions reach the caller.
            DeleteFile(filepath);

            using (var xmlWriter = new XmlTextWriter(filepath, System.Text.Encoding.UTF8) { Formatting = Formatting.Indented })
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(xmlWriter, objectToSerialize);
            }
        }

        /// <summary>
        /// Deserialize data from XML file.
        /// </summary>
        protected void DeserializeInput<T>(string filepath, out T deserializedObject)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

            // The file must exist and hold XML for type T; read or format errors are not caught
            // here.
            using (XmlReader xmlReader = XmlReader.Create(filepath))
            {
                deserializedObject = (T)xmlSerializer.Deserialize(xmlReader);
            }
        }
        
        /// <summary>
        /// Prepare output file path.
        /// </summary>
        protected string PreparePathForFile(string filename)
        {
            string filepath = filename;

            string targetFolder = AppInterface.WixBundleOriginalSourceFolder;
            // When the bundle source folder is unknown, the bare filename is returned, which then
            // resolves against the current directory.
            if (targetFolder != null)
            {
                filepath = Path.Combine(targetFolder, filename);
            }

            return filepath;
        }

        /// <summary>
        /// Delete file.
        /// </summary>
        private void DeleteFile(string outputFilepath)
        {
            // A missing file is not an error; only an existing one is logged and deleted.
            FileInfo fileInfo = new FileInfo(outputFilepath);

            if (fileInfo.Exists)
            {
                WixLogger.Info(GetType().Name+"::"+MethodBase.GetCurrentMethod().Name, "DeleteFile '" + outputFilepath + "'");
                fileInfo.Delete();
            }
        }
    }
}
