/*
 * A WiX Burn bootstrapper application that hands nearly all of its work to a root object, created
 * lazily through CreateApplicationRoot, which derived classes can override. Run may first wait for
 * a debugger when the debug command is on the command line. It then gives the root a
 * back-reference to this instance, tells WixLogger whether this is a product bootstrapper, and
 * runs the root. The properties read engine string variables through the same root and fall back
 * to defaults when a variable is missing or the read throws. Source-resolution callbacks are
 * logged and then forwarded to the root.
 */
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Data;
using InstallerNetLib.Commandline;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Reflection;

namespace InstallerBL.Application
{
   public class WixBootstrapperApplication : BootstrapperApplication
   {
      #region Members

      /// <summary>
      /// Member _applicationRoot.
      /// </summary>
      private WixBootstrapperApplicationRoot _applicationRoot = null;

      #endregion // Members

      #region Properties

      /// <summary>
      /// Property UiLevel.
      /// </summary>
      public WixBundleUILevel UiLevel
      {
         get
         {
            // None is returned when the variable is absent or the read throws. For example, a
            // value of "3" converts to 3 and is cast to the enum, while a non-numeric value makes
            // Convert.ToInt32 throw, which is caught below.
            WixBundleUILevel uiLevel = WixBundleUILevel.None;
            //
            try
            {
               string uiLevelValue;
               if (ApplicationRoot.FindEngineStringVariable(InstallerVariables.WixBundleUiLevelVariableName, out uiLevelValue) == true)
               {
                  // store the UI level
                  uiLevel = (WixBundleUILevel)Convert.ToInt32(uiLevelValue);
               }
            }
            catch (Exception ex)
            {
               // Inside a getter, GetCurrentMethod reports the accessor method, so the logged name
               // reads like "get_UiLevel" rather than "UiLevel".
               LogException((MethodBase.GetCurrentMethod())?.Name, ex);
            }
            //
            return uiLevel;
         }
      }

      /// <summary>
      /// Property WixBundleSourceProcessPath.
      /// </summary>
      public string WixBundleSourceProcessPath
      {
         get
         {
            // Stays empty when the engine has no such variable or the lookup throws, so callers
            // get a non-null string either way.
            string wixBundleSourceProcessPath = string.Empty;
            try
            {
               // check if the source process path has been set as parameter
               string sourceProcessPath;
               if (ApplicationRoot.FindEngineStringVariable(InstallerVariables.WixBundleSourceProcessPathVariableName, out sourceProcessPath) == true)
               {
                  wixBundleSourceProcessPath = sourceProcessPath;
               }
            }
            catch (Exception ex)
            {
               LogException((MethodBase.GetCurrentMethod())?.Name, ex);
            }
            return wixBundleSourceProcessPath;
         }
      }

      /// <summary>
      /// Property WixBundleSourceProcessFolder.
      /// </summary>
      public string WixBundleSourceProcessFolder
      {
         get
         {
            // Same pattern as WixBundleSourceProcessPath: the result is empty unless the engine
            // variable is found.
            string wixBundleSourceProcessFolder = string.Empty;
            try
            {
               // check if the source process folder has been set as parameter
               string sourceProcessFolder;
               if (ApplicationRoot.FindEngineStringVariable(InstallerVariables.WixBundleSourceProcessFolderVariableName, out sourceProcessFolder) == true)
               {
                  wixBundleSourceProcessFolder = sourceProcessFolder;
               }
            }
            catch (Exception ex)
            {
               LogException((MethodBase.GetCurrentMethod())?.Name, ex);
            }
            return wixBundleSourceProcessFolder;
         }
      }

      /// <summary>
      /// Property ApplicationRoot.
      /// </summary>
      public WixBootstrapperApplicationRoot ApplicationRoot
      {
         get
         {
            // The root is created on first access and cached in the field. If
            // CreateApplicationRoot returns null, the ?? calls it again on every later access.
            return _applicationRoot ?? (_applicationRoot = CreateApplicationRoot());
         }
      }

      /// <summary>
      /// Property CommandLineArgs.
      /// </summary>
      public string[] CommandLineArgs
      {
         get
         {
            // Each access reparses the engine's command line into a new CommandLine; nothing is
            // cached.
            CommandLine commandLine = new CommandLine(Command.GetCommandLineArgs());
            //
            return (commandLine.Arguments);
         }
      }

      /// <summary>
      /// Property ApplicationArgs.
      /// </summary>
      public string ApplicationArgs
      {
         get
         {
            // Joins the parsed arguments back into one command-line string through Tokenizer.
            return Tokenizer.FormatCommandLine(CommandLineArgs);
         }
      }

      /// <summary>
      /// Property Name.
      /// </summary>
      public string Name
      {
         get
         {
            return ApplicationRoot.Name;
         }
      }

      /// <summary>
      /// Property Version.
      /// </summary>
      public string Version
      {
         get
         {
            return ApplicationRoot.Version;
         }
      }

      #endregion // Properties

      #region Methods

      /// <summary>
      /// IsInstallerCommandExecuting.
      /// </summary>
      public bool IsInstallerCommandExecuting()
      {
         // Every launch action except Help counts as an installer command.
         return (Command.Action != LaunchAction.Help);
      }

      /// <summary>
      /// IsEngineStartingInformationToBeShown.
      /// </summary>
      public bool IsEngineStartingInformationToBeShown()
      {
         // Reads the field instead of the ApplicationRoot property, so the root is never created
         // here. The result is false until something else has created the root.
         bool isEngineStartingInformationToBeShown = false;
         //
         if (_applicationRoot != null)
         {
            isEngineStartingInformationToBeShown = _applicationRoot.IsEngineStartingInformationToBeShown();
         }
         return isEngineStartingInformationToBeShown;
      }

      /// <summary>
      /// CreateApplicationRoot.
      /// </summary>
      protected virtual WixBootstrapperApplicationRoot CreateApplicationRoot()
      {
         return null;
      }

      /// <summary>
      /// Run.
      /// </summary>
      protected override void Run()
      {
         // Any exception from the root's Run is logged and the engine is told to quit with the
         // fatal error code, so Burn does not wait for a Quit that never comes.
         try
         {
            // debug session?
            if (IsDebugSession())
            {
               // wait for the debugger to attach
               WaitOnDebugger();
            }
            //
            // set the bootstrapper
            ApplicationRoot.WixApplication = this;
            //
            WixLogger.IsProductBootstrapper = ApplicationRoot.IsProductBootstrapper;
            //
            ApplicationRoot.Run();
         }
         catch (Exception ex)
         {
            LogException((MethodBase.GetCurrentMethod())?.Name, ex);
            Engine.Quit((int)Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors.EHighLevelError.FatalHighLevelError);
         }
      }

      /// <summary>
      /// IsDebugSession.
      /// </summary>
      protected bool IsDebugSession()
      {
         // A one-element array holding an empty string stands in when CommandLineArgs is null, so
         // the helper never receives null. Each read of CommandLineArgs reparses the command line.
         string[] args = new string[] { string.Empty };
         //
         if (this.CommandLineArgs != null)
         {
            args = this.CommandLineArgs;
         }
         //
         return (CommandLineHelper.ArgumentsContainCommand((args), InstallerConstants.DebugCommand));
      }

      /// <summary>
      /// WaitOnDebugger.
      /// </summary>
      protected void WaitOnDebugger()
      {
         // Blocks Run until the helper returns; the value 60 is passed through to it as given.
         DebuggerHelper.WaitForDebugger(60);
      }

      /// <summary>
      /// OnResolveSource.
      /// </summary>
      protected override void OnResolveSource(ResolveSourceEventArgs e)
      {
         // Logs both candidate sources before the root decides. The result stored in e.Result is
         // what the engine acts on for this package or payload.
         LogMessageResolveSource((MethodBase.GetCurrentMethod())?.Name, e);
         //
         e.Result = ApplicationRoot.ResolveSource(ApplicationRoot.InstallEngineWrapper, e);
      }

      /// <summary>
      /// LogException.
      /// </summary>
      protected void LogException(string methodName, Exception exception)
      {
         // GetClassMethodInfo uses the runtime type, so messages logged from a derived class carry
         // the derived class name.
         WixLogger.Exception(GetClassMethodInfo(methodName), exception);
      }

      /// <summary>
      /// LogMessageResolveSource.
      /// </summary>
      protected void LogMessageResolveSource(string methodName, ResolveSourceEventArgs e)
      {
         WixLogger.Info(GetClassMethodInfo(methodName), "Resolve source, local source = '" + e.LocalSource + "', download source = '" + e.DownloadSource + "'");
      }

      /// <summary>
      /// GetClassMethodInfo.
      /// </summary>
      private string GetClassMethodInfo(string methodName)
      {
         // Combines the runtime type and the method name into the label that prefixes every log
         // entry from this class.
         return ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
      }

      #endregion // Methods
   }
}
