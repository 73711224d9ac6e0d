/*
 * Base IDataElement whose Clone and reference queries are virtual hooks; on this class itself each
 * one throws NotImplementedException, so a derived type must override whichever of them it is
 * called through.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Common
{
    public class DataElement : IDataElement
    {

        #region Methods

        /// <summary>
        /// DataElementReference.Dereference calls this when its DereferencingType is Clone.
        /// </summary>
        public virtual IDataElement Clone()
        {
            throw new NotImplementedException();
        }

        protected virtual IEnumerable<IDataElementReference> GetReferences()
        {
            throw new NotImplementedException();
        }

        protected virtual IEnumerable<T> GetReferencesOfType<T>(T type)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
