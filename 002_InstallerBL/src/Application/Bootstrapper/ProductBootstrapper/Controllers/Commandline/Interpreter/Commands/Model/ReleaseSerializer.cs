/*
 * XML-serializable snapshot of one product release: UniqueId, Version and one UseCase element per
 * top-level use case. The ProductRelease constructor builds a UseCaseSerializer for each use case.
 * IsUseCaseInstalled answers queries from the stored data, and SetState pushes the stored use-case
 * states back onto the live release by matching UniqueId.
 */
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    [Serializable()]
    public class ReleaseSerializer
    {
        public string UniqueId { get; set; }

        public string Version { get; set; }

        [XmlElement(ElementName = "UseCase")]
        public UseCaseSerializer[] UseCases { get; set; }

        public ReleaseSerializer() 
        {
        }

        public ReleaseSerializer(ProductRelease productRelease)
        {
            UniqueId = productRelease.UniqueId;
            Version = productRelease.Version;
            AddUseCases(productRelease);
        }

        private void AddUseCases(ProductRelease productRelease)
        {
            List<UseCase> useCases = productRelease.UseCases.Items;
            UseCases = null;
            // A null Items list leaves UseCases null, and XmlSerializer then omits the UseCase
            // elements.
            if (useCases != null)
            {
                UseCases = new UseCaseSerializer[useCases.Count];
                int i = 0;
                foreach (UseCase useCase in useCases)
                {
                    UseCases[i++] = new UseCaseSerializer(useCase);
                }
            }
        }

        /// <summary>
        /// Only top-level use cases are checked; the sub-use-cases under them are not searched.
        /// </summary>
        public bool IsUseCaseInstalled(string uniqueId)
        {
            bool isUseCaseInstalled = false;
            if (UseCases != null)
            {
                isUseCaseInstalled = UseCases.Any(useCase => IsUseCaseInstalled(uniqueId, useCase));
            }
            return isUseCaseInstalled;
        }

        private bool IsUseCaseInstalled(string uniqueId, UseCaseSerializer useCase)
        {
            bool isUseCaseInstalled = false;
            // Ids are compared case-insensitively, so a stored id Base matches a query for base.
            // The use case counts only when its Status is also Installed.
            if (useCase.UniqueId.ToLower().Equals(uniqueId.ToLower()))
            {
                isUseCaseInstalled = useCase.Status == EUseCaseStatus.Installed;
            }
            return isUseCaseInstalled;
        }

        public void SetState(ProductRelease productRelease)
        {
            SetStateOfAllUseCases(productRelease);
        }

        private void SetStateOfAllUseCases(ProductRelease productRelease)
        {
            List<UseCase> useCases = productRelease?.UseCases?.Items;
            if ( useCases != null && UseCases != null)
            {
                foreach(UseCase useCase in useCases)
                {
                    // Unlike IsUseCaseInstalled, this match is exact and case-sensitive. Live use
                    // cases without a stored counterpart keep their current state.
                    UseCaseSerializer useCaseSerializer = UseCases.ToList().Find(useCaseSerializer => useCaseSerializer.UniqueId == useCase.UniqueId);
                    useCaseSerializer?.SetState(useCase);
                }
            }
        }
    }
}
