using System;
using CommonNetLib.ConfigurationFile.Interfaces;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Common
{
    /// <summary>
    /// Reference to an object of <see cref="IDataElement"/>.
    /// </summary>
    [Serializable]
    public class DataElementReference : IDataElementReference
    {

        #region Constructors

        /// <summary>
        /// Reference to an object of <see cref="IDataElement"/>. The clone function is used to return a copy of the object.
        /// </summary>
        /// <param name="referencedUniqueId">Unique id of the object</param>
        /// <param name="dereferencingType">Specifies how the object should be returned when the <see cref="Dereference"/> method is being called.</param>
        public DataElementReference(string referencedUniqueId, DereferencingType dereferencingType = DereferencingType.Clone)
        {
            // Object stays null until Dereference succeeds, so callers must check the return value
            // of Dereference before reading Object.
            UniqueId = referencedUniqueId;
            DereferencingType = dereferencingType;
            Object = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unique id of the referenced object.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// The data element object
        /// </summary>
        public IDataElement Object { get; private set; }

        /// <summary>
        /// Represents the type of referencing.
        /// </summary>
        public DereferencingType DereferencingType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// This method dereferences the object from the repository inserted as an argument.
        /// </summary>
        /// <param name="dataElementRepository">Repository in which the object is stored.</param>
        /// <returns>True, if the object could be dereferenced, or false if not.</returns>
        public bool Dereference(IDataElementRepository dataElementRepository)
        {
            // Stays false when the repository is null or the id cannot be found, and Object is
            // then left as it was.
            var returnFlag = false;
            // get the object through the dataElementRepository
            var dataObject = dataElementRepository?.GetReferencedObject(UniqueId);

            // check if a dataobject to clone has been found
            if (dataObject != null)
            {
                // assign the object according to the referencing type
                switch (DereferencingType)
                {
                    // Only Clone and CopyReference are handled; any other value throws, but only
                    // once a referenced object has been found.
                    default:
                        // if no dereferencing type has been set, a not implemented exception will be thrown
                        throw new System.NotImplementedException("DereferencingType must be initialized!");
                    case DereferencingType.Clone:
                        // delivers a clone of the object
                        Object = dataObject.Clone();
                        returnFlag = true;
                        break;
                    case DereferencingType.CopyReference:
                        // delivers the reference of the object
                        Object = dataObject;
                        returnFlag = true;
                        break;
                }
            }

            return returnFlag;
        }
        #endregion
    }
}
