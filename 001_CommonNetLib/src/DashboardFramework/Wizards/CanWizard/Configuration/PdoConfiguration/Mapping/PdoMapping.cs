namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Mapping
{
    using System.Collections.Generic;

    using CommonNetLib.Common;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    /// <summary>
    /// The ordered list of objects mapped into one PDO, plus the sub-index 0 entry holding their
    /// count on the device. The total size is limited to 8 bytes.
    /// </summary>
    public class PdoMapping
    {
        private const uint MaxNumberOfPossibleBytes = 8;

        #region Members

        private readonly List<PdoMappableParameter> _mappedObjects;

        #endregion
        private ParameterEntryProxy _parameterEntryNumberOfMappedObjects;

        #region Constructors

        public PdoMapping(AxisProxy axis)
        {
            Axis = axis;

            _mappedObjects = new List<PdoMappableParameter>();
        }

        #endregion

        #region Properties

        public AxisProxy Axis { get; set; }

        public ParameterEntryProxy NumberOfMappedObjects
        {
            get { return _parameterEntryNumberOfMappedObjects; }
            set { _parameterEntryNumberOfMappedObjects = value; }
        }

        public List<PdoMappableParameter> MappedObjects
        {
            get { return _mappedObjects; }
        }

        /// <summary>
        /// Sum of the object sizes. Example: a 2-byte and a 4-byte object give 6.
        /// </summary>
        public uint UsedNumberOfBytes
        {
            get
            {
                uint usedNumberOfBytes = 0;
                foreach (PdoMappableParameter mppaedObject in MappedObjects)
                {
                    usedNumberOfBytes = usedNumberOfBytes + mppaedObject.SizeInBytes;
                }
                return usedNumberOfBytes;
            }
        }

        public uint MaxNumberOfBytes
        {
            get { return MaxNumberOfPossibleBytes; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds without checking for duplicates or size; used when loading from the device or from
        /// defaults. Null is ignored.
        /// </summary>
        public void AddMappedObject(PdoMappableParameter parameter)
        {
            if (parameter != null)
            {
                MappedObjects.Add(parameter);
            }
        }

        /// <summary>
        /// Checks the given parameter against the parameter in the pdo mapped object list if the parameter is already in the 
        /// list.
        /// </summary>
        /// <param name="parameter">The parameter, that should be checked.</param>
        /// <returns>True, if the parameter is in the pdo mapped object list.</returns>
        private bool IsInMappedObjectList(PdoMappableParameter parameter)
        {
            bool isInList = false;

            if (parameter != null)
            {
                foreach (PdoMappableParameter mappableParameter in MappedObjects)
                {
                    if ((mappableParameter.Index == parameter.Index) &&
                        (mappableParameter.SubIndex == parameter.SubIndex))
                    {
                        isInList = true;
                        break;
                    }
                }
            }
            return isInList;
        }

        public void RemoveMappedObjects()
        {
            MappedObjects.Clear();
        }

        /// <summary>
        /// Adds an object to the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be added.</param>
        /// <param name="pdoName">The Name of the pdo.</param>
        /// <returns>True, if successful.</returns>
        public bool Add(PdoMappableParameter parameter, string pdoName)
        {
            var result = false;
            if (parameter != null)
            {
                if (!IsInMappedObjectList(parameter))
                {
                    result = true;
                }
                else
                {
                 CanErrorWarningDialogs.ObjectAlreadyMappedErrorDialog(Axis, parameter.Name, pdoName);   
                }
                if (result)
                {
                    uint maxNumberOfBytesLeft = 0;
                    // The list can already be over 8 bytes after loading, because AddMappedObject
                    // does not check size. The guard keeps the subtraction from wrapping the uint.
                    if (UsedNumberOfBytes <= MaxNumberOfBytes)
                    {
                        maxNumberOfBytesLeft = (MaxNumberOfBytes) - (UsedNumberOfBytes);
                        if (parameter.SizeInBytes > maxNumberOfBytesLeft)
                        {
                            result = false;
                            CanErrorWarningDialogs.ObjectSizeTooLargeErrorDialog(Axis, parameter.Name, pdoName, maxNumberOfBytesLeft);
                        }
                    }
                    else
                    {
                        result = false;
                        CanErrorWarningDialogs.ObjectSizeTooLargeErrorDialog(Axis, parameter.Name, pdoName, maxNumberOfBytesLeft);
                    }
                }
                if (result)
                {
                    MappedObjects.Add(parameter);
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes an object from the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be deleted.</param>
        /// <returns>True, if successful.</returns>
        public bool Delete(PdoMappableParameter parameter)
        {
            return MappedObjects.Remove(parameter);
        }

        /// <summary>
        /// Moves an object up in the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be moved up.</param>
        /// <returns>True, if successful.</returns>
        public bool MoveUp(PdoMappableParameter parameter)
        {
            var result = false;
            if (IsPossibleToMoveUp(parameter))
            {
                result = ListHelper.Move(MappedObjects, parameter, -1);
            }
            return result;
        }

        /// <summary>
        /// Moves an object down in the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be moved down.</param>
        /// <returns>True, if successful.</returns>
        public bool MoveDown(PdoMappableParameter parameter)
        {
            var result = false;
            if (IsPossibleToMoveDown(parameter))
            {
                result = ListHelper.Move(MappedObjects, parameter, 1);
            }
            return result;
        }

        public bool IsPossibleToMoveUp(PdoMappableParameter parameter)
        {
            // A parameter that is not in the list has index -1, so this still returns true for it.
            return (MappedObjects.Count > 1) && (MappedObjects.IndexOf(parameter) != 0);
        }

        public bool IsPossibleToMoveDown(PdoMappableParameter parameter)
        {
             return (MappedObjects.Count > 1) && (MappedObjects.IndexOf(parameter) < MappedObjects.Count - 1);
        }

        /// <summary>
        /// Writes all parameters of the mapping.
        /// </summary>
        /// <returns>True, if successful.</returns>
        public bool WriteAllParameters()
        {
                bool result = WriteNumberOfMappedObjects(0);

                if (result)
                {
                    result = ResetMappedObjects();
                }

                if (result)
                {
                    result = WriteMappedObjects(); 
                }

                if (result)
                {
                    result = WriteNumberOfMappedObjects(MappedObjects.Count);
                }
            
            return result;
        }

        /// <summary>
        /// Writes all mapped objects to the device.
        /// </summary>
        /// <returns>True, if successful.</returns>
        private bool WriteMappedObjects()
        {
            bool result = true;
            byte subIndex = 1;
            ushort index = NumberOfMappedObjects.Index;
            foreach (PdoMappableParameter mappedObject in MappedObjects)
            {
                long value = 0;
                var isAssembled = AssembleValue(mappedObject, ref value);

                if (isAssembled)
                {
                    var isWritten = WriteMappedObject(index, subIndex, value, true);
                    if (!isWritten)
                    {
                        result = false;
                        break;
                    }
                }
                subIndex++;
            }
            return result;
        }

        /// <summary>
        /// Writes the value to the index and subindex.
        /// </summary>
        /// <param name="index">The index of PDO mapping object.</param>
        /// <param name="subIndex">The subindex.</param>
        /// <param name="value">The value, that should be set on the PDO mapping object.</param>
        /// <param name="showMsg">If an error message should be show, if the writing fails.</param>
        /// <returns>True, if successful.</returns>
        private bool WriteMappedObject(ushort index, byte subIndex, long value, bool showMsg)
        {
            var isWritten = false;
            if (Axis != null)
            {
                // The entry is looked up by index and sub-index; a missing entry or a rejected
                // value counts as not written.
                ParameterEntryProxy foundParameter = Axis.SearchParameter(index, subIndex);
                if ((foundParameter != null) && (foundParameter.SetValue(value)))
                {
                    isWritten = Axis.WriteParameter(foundParameter, WriteAccessMode.Online);
                    if (!isWritten && showMsg)
                    {
                        CanErrorWarningDialogs.WriteObjectErrorDialog(Axis, foundParameter);
                    }
                }
            }
            return isWritten;
        }

        /// <summary>
        /// Assembles the value of a mappedObject.
        /// </summary>
        /// <param name="mappedObject">The mappedObject, whose value should be assembled.</param>
        /// <returns>True, if successful.</returns>
        private bool AssembleValue(PdoMappableParameter mappedObject, ref long value)
        {
            bool result = false;
            if (mappedObject != null)
            {
                // Packs index << 16 | sub-index << 8 | length in bits. Example: 0x6041, sub-index
                // 0, 16 bits gives 0x60410010.
                value = mappedObject.Index;
                value = value << 8;
                value = value + mappedObject.SubIndex;
                value = value << 8;
                value = value + mappedObject.SizeInBits;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sets the value of number of mapped objects.
        /// </summary>
        /// <param name="value">Value of number of mapped objects.</param>
        /// <returns>True, if successful.</returns>
        private bool WriteNumberOfMappedObjects(long value)
        {
            bool result = false;

            // The count entry is set locally and then written online; a failed write shows a
            // dialog.
            if ((Axis != null) && (NumberOfMappedObjects != null) && NumberOfMappedObjects.SetValue(value))
            {
                result = Axis.WriteParameter(NumberOfMappedObjects, WriteAccessMode.Online);
                if (!result)
                {
                    CanErrorWarningDialogs.WriteObjectErrorDialog(Axis, NumberOfMappedObjects);
                }
            }
            return result;
        }


        /// <summary>
        /// Writes 0 to sub-index 1, 2 and so on until a write fails, which marks the end of the
        /// entries. No message is shown, and the method always returns true. The byte sub-index
        /// would wrap past 255.
        /// </summary>
        private bool ResetMappedObjects()
        {
            var result = true;
            byte subIndex  = 1;
            var index = NumberOfMappedObjects.Index;
            var value = (long)0;
            while (result)
            {  
                var isSet = WriteMappedObject(index, subIndex, value, false);
                if (!isSet)
                {
                    result = false;
                }
                subIndex ++;
            }
            return true;
        }

        #endregion
    }
}
