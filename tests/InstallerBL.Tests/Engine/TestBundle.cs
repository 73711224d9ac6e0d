/*
 * Builds the product bootstrapper's object graph over a FakeBurn for one test. The constructor
 * presets the engine and writes the product catalog, bundle data and localization files. It reads
 * them through BootstrapperMetaReader, then wires the command line interpreter and
 * BootstrapperManager. Start then runs the root's startup steps in order. Low-level errors raised
 * through the events object's DravovanEvent are collected in Raised, and Dispose deletes the data
 * folder of this instance's compact name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InstallerBL.Application.Application;
using InstallerBL.Application.Bootstrapper;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Persistence;
using InstallerBL.Application.Language.Selection;
using InstallerBL.Application.Metadata;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;
using InstallerBL.Tests.Catalogs;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Tests.Engine
{
    /// <summary>
    /// The product bootstrapper's object graph as its application root builds it, on the Burn test
    /// double, with the bundle data (package PKG_Core) and the catalog "Studio" written for the
    /// test and read as the root reads them.
    /// </summary>
    internal sealed class TestBundle : IDisposable
    {
        /// <summary>
        /// Unique per instance, so each bundle's data folder and settings are kept apart.
        /// </summary>
        private readonly string _compactName = "EngTest" + Guid.NewGuid().ToString("N");

        public TestBundle(LaunchAction action, WixBundleUILevel uiLevel, params string[] arguments)
        {
            // Burn's property initializer runs before the constructor body, so the engine double
            // can already be configured here.
            Burn.CommandAction = action;
            Burn.UiLevel = uiLevel;
            Burn.Arguments = arguments;
            Burn.Variables["WixBundleVersion"] = "1.0";
            Burn.Variables[InstallerVariables.WixInstallerCompactName] = _compactName;
            // PKG_Core starts Absent with a single MSI feature, Main, matching the bundle data and
            // the catalog's F_Main written below.
            Burn.Packages["PKG_Core"] = PackageState.Absent;
            Burn.Features["PKG_Core"] = new[] { "Main" };
            // InstallerVariables.InstallerCompactName is static and process-wide, so the most
            // recently created TestBundle decides its value.
            InstallerVariables.InstallerCompactName = _compactName;

            ErrorManager = new ErrorManager(Burn);
            // Cast to the concrete ErrorManagerEvents to subscribe to its DravovanEvent.
            var events = (ErrorManagerEvents)ErrorManager.ErrorManagerEvents;
            events.DravovanEvent += (sender, e) => Raised.Add(e.DaltelixError);
            var media = CatalogFiles.Media(events);
            var persistence = new ProductPersistenceManager(_compactName);
            var languages = new LanguageSelection();

            // A one-release catalog: R1 with package P1 over PKG_Core, feature F_Main, and use
            // case UC_Base preselected at the top of the tree.
            CatalogFiles.Write("ProductCatalog.xml", $@"<ProductCatalog Version=""3"" DownloadUrl=""{CatalogFiles.BaseUrl}"">
 <Product uniqueID=""Studio"" DownloadUrl=""studio/""><DisplayName><label lang=""en"">Studio</label></DisplayName>
  <ProductRelease uniqueID=""R1"" Version=""1.0"" Status=""GA"">
   <Packages><Package uniqueID=""P1""><msiReferences><msiReference Id=""PKG_Core""/></msiReferences>
     <Feature uniqueID=""F_Main"" msiId=""Main""/></Package></Packages>
   <UseCases><UseCase uniqueID=""UC_Base""><FeaturesDefList><FeatureRef uniqueIDRef=""F_Main"" Vital=""true""/></FeaturesDefList></UseCase></UseCases>
   <UseCaseTree><UseCaseRef uniqueIDRef=""UC_Base"" Preselected=""true""/></UseCaseTree>
  </ProductRelease>
 </Product>
</ProductCatalog>");
            CatalogFiles.Write("BootstrapperApplicationData.xml", @"<BootstrapperApplicationData xmlns=""http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData"">
  <WixPackageProperties Package=""PKG_Core"" ProductCode=""{11111111-1111-1111-1111-111111111111}"" Version=""1.0"" />
  <WixPackageFeatureInfo Package=""PKG_Core"" Feature=""Main"" />
</BootstrapperApplicationData>");
            // An en-us localization file with no strings.
            CatalogFiles.Write("Bundle_en-us.wxl", @"<WixLocalization Culture=""en-us"" Language=""1033"" xmlns=""http://schemas.microsoft.com/wix/2006/localization"" />");
            var reader = new BootstrapperMetaReader(events, Burn, media, null, languages, persistence);
            // Bundle data is read first, then the product catalog; ConnectToPackages then ties the
            // catalog to PKG_Core from the bundle data.
            reader.Read("1.0", "test");
            reader.ReadProductCatalog("1.0", "test");
            reader.ConnectToPackages(null, "1.0");

            Interpreter = CommandLineInterpreter.CreateCommandLineInterpreter(events,
                ApplicationInterfaceFactory.CreateApplicationInterface(events, null, null), Burn, null);
            // No dispatcher: Mono's WindowsBase lacks the Dispatcher.Invoke overload ApplicationDispatcher
            // calls; the model reports the missing dispatcher and goes on.
            Manager = new BootstrapperManager(new Root(), ErrorManager, Burn, null, reader, Interpreter, persistence, media);
            // Hands the manager to the static factory that created the interpreter's application
            // interface.
            ApplicationInterfaceFactory.SetBootstrapperManager(Manager);
            // Single throws unless the catalog holds exactly one product.
            Product = reader.ProductCatalog.Products.Single();
        }

        public FakeBurn Burn { get; } = new FakeBurn();
        public List<DaltelixErrors> Raised { get; } = new List<DaltelixErrors>();
        public ErrorManager ErrorManager { get; }
        public CommandLineInterpreter Interpreter { get; }
        public BootstrapperManager Manager { get; }
        public UseCaseProduct Product { get; }

        /// <summary>
        /// The application root's steps up to the command line: interpreter, engine controller,
        /// detect, command line controller.
        /// </summary>
        public void Start()
        {
            // The interpreter's checks run before the engine controller is created with the
            // command action. Detect runs synchronously on the FakeBurn, so detection has finished
            // by the time Manager.Initialize runs.
            Interpreter.Initialize();
            Interpreter.CheckUnknownCommandsAndWrongArguments();
            Interpreter.Validate();
            Manager.InitializeInstallerEngineController(Burn.CommandAction);
            Manager.Detect();
            Manager.Initialize(Burn.CommandAction);
            Manager.ActionCompleted();
            // Clears the missing dispatcher's report, which would otherwise end the error handling.
            Manager.ResetErrorManager();
        }

        public void Dispose()
        {
            // Deletes the data folder and everything under it; Directory.Delete throws if the
            // folder does not exist.
            Directory.Delete(InstallerVariables.FindProgramDataMainFolder(_compactName), true);
        }

        /// <summary>
        /// Stands in for the WPF application root, which Mono cannot load.
        /// </summary>
        private class Root : IBootstrapperApplicationRoot
        {
            public bool IsProductBootstrapper => false;
        }
    }
}
