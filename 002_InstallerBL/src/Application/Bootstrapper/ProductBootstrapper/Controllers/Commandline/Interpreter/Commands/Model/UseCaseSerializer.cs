/*
 * XML-serializable tree of use cases. Each node stores its UniqueId, name and description, an
 * Installed or Available status taken from IsActive, child use cases as nested UseCase elements,
 * and packages as Package elements. The UseCase constructor builds the whole subtree recursively.
 * SetState walks the live tree in step with the stored one and installs or uninstalls a use case
 * wherever its stored status differs from its live IsActive flag. It then recurses into the
 * sub-use-cases and packages that match by UniqueId.
 */
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Logging;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    [Serializable()]
    public class UseCaseSerializer
    {
        public string UniqueId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public EUseCaseStatus Status { get; set; }

        [XmlElement(ElementName = "UseCase")]
        public UseCaseSerializer[] UseCases { get; set; }

        [XmlElement(ElementName = "Package")]
        public PackageSerializer[] Packages { get; set; }

        public UseCaseSerializer() 
        {
        }

        public UseCaseSerializer(UseCase useCase)
        {
            UniqueId = useCase.UniqueId;
            Name = useCase.DisplayName;
            Description = useCase.Description;
            Status = useCase.IsActive ? EUseCaseStatus.Installed : EUseCaseStatus.Available;
            AddSubUseCases(useCase);
            AddPackages(useCase);
        }

        private void AddSubUseCases(UseCase useCase)
        {
            // A null child or package list on the live use case leaves the matching array null,
            // and XmlSerializer then writes no elements for it.
            if (useCase.UseCases != null)
            {
                UseCases = new UseCaseSerializer[useCase.UseCases.Count];
                int i = 0;
                foreach (UseCase aUseCase in useCase.UseCases)
                {
                    UseCases[i++] = new UseCaseSerializer(aUseCase);
                }
            }
        }

        private void AddPackages(UseCase useCase)
        {
            if (useCase.Packages != null)
            {
                Packages = new PackageSerializer[useCase.Packages.Count];
                int i = 0;
                foreach (Package package in useCase.Packages)
                {
                    Packages[i++] = new PackageSerializer(package);
                }
            }
        }

        public void SetState(UseCase useCase)
        {
            // Example: a stored Installed status on an inactive live use case calls Install, and a
            // stored Available status on an active one calls Uninstall. When both sides agree,
            // neither is called. Children and packages are processed afterwards in every case.
            if (Status == EUseCaseStatus.Installed && !useCase.IsActive)
            {
                WixLogger.Debug("UseCaseSerializer::Active installation of useCase " + useCase.UniqueId);
                useCase.Install();
            }
            else if (Status == EUseCaseStatus.Available && useCase.IsActive)
            {
                WixLogger.Debug("UseCaseSerializer::Active deinstallation of useCase " + useCase.UniqueId);
                useCase.Uninstall();
            }
            this.SetStateOfAllUseCases(useCase);
            this.SetStateOfAllPackages(useCase);
        }

        private void SetStateOfAllPackages(UseCase useCase)
        {
            if (useCase.Packages != null && Packages != null)
            {
                foreach (Package package in useCase.Packages)
                {
                    PackageSerializer packageSerializer = Packages.ToList().Find(packageSerializer => packageSerializer.UniqueId == package.UniqueId);
                    packageSerializer?.SetState(package);
                }
            }
        }

        private void SetStateOfAllUseCases(UseCase useCase)
        {
            if (useCase.UseCases != null && UseCases != null)
            {
                foreach (UseCase subUseCase in useCase.UseCases)
                {
                    // The match is by exact UniqueId; live sub-use-cases without a stored
                    // counterpart are skipped and keep their current state.
                    UseCaseSerializer subUseCaseSerializer = UseCases.ToList().Find(useCaseSerializer => useCaseSerializer.UniqueId == subUseCase.UniqueId);
                    subUseCaseSerializer?.SetState(subUseCase);
                }
            }
        }
    }
}
