using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using System.Collections.Generic;

namespace InstallerBL.Application.Metadata.Catalogs.Interfaces
{
    /// <summary>
    /// Queries on the use case tree of a product release, both downwards and upwards.
    /// </summary>
    public interface IUseCaseTree
    {
        #region Standart and General Queries

        /// <summary>
        /// FindRootComponentRef gives the root of the tree for the given id, not the ref itself.
        /// </summary>
        ComponentRef FindComponentRef(string uniqueId);
        ComponentRef FindRootComponentRef(string uniqueId);
        List<ComponentRef> FindAllComponentRefs();

        /// <summary>
        /// Finds the child use cases to a use case.
        /// This is not necessarily the a use case for a child component.
        /// </summary>
        /// <param name="uniqueId">The unique identifier.</param>
        /// <returns></returns>
        List<UseCase> FindChildUseCasesToUseCaseUniqueId(string uniqueId);

        /// <summary>
        /// Finds the root to use case for a given child use case.
        /// This is not necessarily the a use case for a root component.
        /// </summary>
        /// <param name="useCase">The use case to be searched up.</param>
        /// <returns></returns>
        List<UseCase> FindRootUseCaseToUseCase(UseCase useCase);

        /// <summary>
        /// Returns the top-most active use cases above the given one.
        /// </summary>
        List<UseCase> FindTopMostActiveUseCaseToUseCase(UseCase useCase);

        /// <summary>
        ///  give back the UseCaseRefs belonging to a use case
        /// </summary>
        /// <param name="useCase"></param>
        /// <returns></returns>
        UseCaseRef FindUseCaseRefForUseCase(UseCase useCase);

        /// <summary>
        /// finds all the use case references
        /// that have a usecase???? element ist identical to the child usecase given
        /// so we are going upwards the use case tree
        /// 
        /// this is a general routine but only used (so far) from the two routines below
        /// to go up to the root of the tree using single branches
        /// </summary>
        /// <param name="useCase"></param>
        /// <returns></returns>
        List<UseCaseRef> FindUseCaseRefsToUseCase(UseCase useCase);

        /// <summary>
        /// Reports whether the use case with the given unique id is preselected.
        /// </summary>
        bool IsUseCasePreselected(string uniqueId);
        #endregion
    }
}
