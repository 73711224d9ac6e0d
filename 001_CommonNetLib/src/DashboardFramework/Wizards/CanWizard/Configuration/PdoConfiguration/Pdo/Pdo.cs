/*
 * Models one PDO of an axis. It finds the PDO's structured entry and its mapping entries in the
 * parameter dictionary, reads the current mapping from the device into a PdoMapping, lets callers
 * edit that list, and writes everything back online. Axis, ParameterDictionary, CobId,
 * TransmissionType and NodeId are assigned from outside. Subclasses supply the dictionary indexes
 * by calling Initialize(ushort) and InitializeMapping(ushort) from their Initialize override, and
 * the editing methods need that mapping to exist. Values changed through the properties stay on
 * the entry proxies until WriteAllParameters writes them online.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo
{
    using System;

    using System.Collections.Generic;
    using System.Linq;

    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Axis.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
    using CommonNetLib.Common;

    using Mapping;

    public class Pdo
    {
        #region Members

        /// <summary>
        /// Subclasses add Number - 1 to the first index of their range, so number 1 selects that
        /// first index.
        /// </summary>
        private readonly int _number;

        /// <summary>
        /// Set only by Initialize(ushort); it is null before that, or when the matching entry is
        /// not structured.
        /// </summary>
        private StructuredParameterEntryProxy _parameterEntryPdo;
        /// <summary>
        /// Created by InitializeMapping. While it is null, the MappedObjects, MaxNumberOfBytes and
        /// UsedNumberOfBytes getters return empty or zero values.
        /// </summary>
        private PdoMapping _pdoMapping;

        private ParameterEntryProxy _parameterEntryCobId;
        private ParameterEntryProxy _transmissionTypeParameterEntry;

        #endregion

        #region Constructors

        public Pdo(int number)
        {
            _number = number;
        }

        #endregion

        #region Properties

        /// <summary>
        /// PDO parameter entry in EDD, which is a StructuredParameterEntry and not a ParameterEntry.
        /// </summary>
        public StructuredParameterEntryProxy Parameter
        {
            get { return _parameterEntryPdo; }
        }

        /// <summary>
        /// Contains the Axis representation of device and its ParameterDictionary.
        /// </summary>
        public AxisProxy Axis { get; set; }

        /// <summary>
        /// Returns the AxisInfo of the Axis representation of device.
        /// </summary>
        public IAxisInfo AxisInfo
        {
            // Null when no axis is set, which is why TxPdo checks this property instead of Axis.
            get { return Axis == null ? null : Axis.AxisInfo; }
        }

        /// <summary>
        /// Gets or sets the parameter dictionary of the axis.
        /// </summary>
        public ParameterDictionaryProxy ParameterDictionary { get; set; }

        /// <summary>
        /// Returns the name of the PDO.
        /// </summary>
        public string Name
        {
            get { return GetName(); }
        }

        /// <summary>
        /// The mapped objects of the PDO.
        /// </summary>
        public List<PdoMappableParameter> MappedObjects
        {
            get
            {
                // Without a mapping, each call returns a new empty list, so anything added to it
                // is lost. With a mapping, the mapping's own list is returned and changes to it
                // affect the mapping directly.
                var parameter = new List<PdoMappableParameter>();
                if (_pdoMapping != null)
                {
                    parameter = _pdoMapping.MappedObjects;
                }
                return parameter;
            }
        }

        /// <summary>
        /// The entry of the mapped objects of the PDO.
        /// </summary>
        protected PdoMapping PdoMapping
        {
            // Null until InitializeMapping runs. The mapping-region wrappers dereference it
            // without a check, so InitializeMapping must have run before they are called.
            get { return _pdoMapping; }
        }

        public uint MaxNumberOfBytes
        {
            get
            {
                // Zero when there is no mapping; otherwise the mapping's fixed limit of 8 bytes.
                var result = (uint)0;
                if (_pdoMapping != null)
                {
                    result = _pdoMapping.MaxNumberOfBytes;
                }
                return result;
            }
        }

        public uint UsedNumberOfBytes
        {
            get
            {
                // Sum of SizeInBytes over the mapped objects; for example, a 4-byte and a 2-byte
                // object give 6. Zero when there is no mapping.
                uint result = 0;
                if (_pdoMapping != null)
                {
                    result = _pdoMapping.UsedNumberOfBytes;
                }
                return result;
            }
        }

        /// <summary>
        /// The Number of the PDO.
        /// </summary>
        public int Number
        {
            get { return _number; }
        }

        /// <summary>
        /// IsValid, RestoreDefaultCobId and WriteAllParameters all work on this entry, and TxPdo
        /// keeps its RTR flag in the same value.
        /// </summary>
        public ParameterEntryProxy CobId
        {
            get { return _parameterEntryCobId; }
            set { _parameterEntryCobId = value; }
        }

        /// <summary>
        /// WriteAllParameters writes this online right after CobId.
        /// </summary>
        public ParameterEntryProxy TransmissionType
        {
            get { return _transmissionTypeParameterEntry; }
            set { _transmissionTypeParameterEntry = value; }
        }

        /// <summary>
        /// Sets the valid bit for the PDO.
        /// </summary>
        public bool IsValid
        {
            // False when CobId is null or its value cannot be read.
            get { return GetValidBitValue(CobId); }
            set
            {
                // Reads the current COB-ID, changes only bit 31 and stores the result with
                // SetValue. The online write happens later in WriteAllParameters.
                SetValidBitValue(CobId, value);
            }
        }

        /// <summary>
        /// RestoreDefaultCobId adds its current value to the default COB-ID.
        /// </summary>
        public ParameterEntryProxy NodeId { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Initialize PDO. Should be implemented in derived classes.
        /// </summary>
        public virtual bool Initialize()
        {
            // The base version always fails; RxPdo and TxPdo override it with their own dictionary
            // indexes.
            return false;
        }

        private bool GetValidBitValue(ParameterEntryProxy parameterEntry)
        {
            var isValid = false;
            long value = 0;
            var errorMessage = string.Empty;
            if (parameterEntry != null)
            {
                if (parameterEntry.GetValue(ref value, ref errorMessage))
                {
                    isValid = GetValidBitValue(value);
                }
            }
            return isValid;
        }

        private bool GetValidBitValue(long value)
        {
            // Tests bit 31: 0x80000181 gives true and 0x00000181 gives false.
            return (value & 0x80000000L) != 0;
        }

        private void SetValidBitValue(ParameterEntryProxy parameterEntry, bool value)
        {
            bool valueToSet = value;
            string errorMsg = String.Empty;
            long cobIdValue = 0;
            // If the read fails, the entry is left unchanged.
            if (parameterEntry.GetValue(ref cobIdValue, ref errorMsg))
            {
                SetValidBitValue(valueToSet, ref cobIdValue);
                parameterEntry.SetValue(cobIdValue);
            }
        }

        private void SetValidBitValue(bool isValid, ref long newValue)
        {
            // Sets or clears only bit 31 and keeps the lower bits. For example, 0x00000181 becomes
            // 0x80000181 when set and returns to 0x00000181 when cleared.
            if (isValid)
            {
                newValue = newValue | 0x80000000L;
            }
            else
            {
                newValue = newValue & ~0x80000000L;
            }
        }

        /// <summary>
        /// Writes CobId and then TransmissionType online. The second write is tried only if the
        /// first succeeds, and an error dialog names whichever entry failed. Returns false without
        /// a dialog when Axis is null. Subclasses call this before writing their own entries.
        /// </summary>
        public virtual bool WriteAllParameters()
        {
            bool isWritten = false;

            if (Axis != null)
            {
                isWritten = Axis.WriteParameter(CobId, WriteAccessMode.Online);
                if (isWritten)
                {
                    isWritten = Axis.WriteParameter(TransmissionType, WriteAccessMode.Online);
                    if (!isWritten)
                    {
                        CanErrorWarningDialogs.WriteObjectErrorDialog(Axis, TransmissionType);
                    }
                }
                else
                {
                    CanErrorWarningDialogs.WriteObjectErrorDialog(Axis, CobId);
                }
            }

            return isWritten;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Looks up this PDO's entry by dictionary index and uses only the first match. The result
        /// is true as soon as any entry matches, even if that entry is not a
        /// StructuredParameterEntryProxy and Parameter therefore becomes null. Returns false when
        /// no dictionary is set or nothing matches.
        /// </summary>
        protected bool Initialize(ushort index)
        {
            bool result = false;
            if (ParameterDictionary != null)
            {
                var structuredParameterEntries =
                    ParameterDictionary.ParameterEntryBaseItems.Where(s => s.Index == index).ToList();

                foreach (ParameterEntryBaseProxy structuredParameterEntry in structuredParameterEntries)
                {
                    _parameterEntryPdo = structuredParameterEntry as StructuredParameterEntryProxy;
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh PdoMapping from the device's current mapping entries at the given index,
        /// replacing any earlier mapping along with its objects.
        /// </summary>
        protected bool InitializeMapping(ushort index)
        {
            bool result = false;
            if (ParameterDictionary != null)
            {
                var parameters = ParameterDictionary.ParameterEntryItems.Where(s => s.Index == index).ToList();

                // The mapping is created before the read, so it exists, though empty, even when
                // the read fails and the method returns false. Axis must be set at this point.
                _pdoMapping = new PdoMapping(Axis);
                // Reads every entry of this index online, so the values decoded below reflect the
                // device.
                result = Axis.ReadParameters(parameters, ReadAccessMode.Online);
                if (result)
                {
                    foreach (ParameterEntryProxy parameter in parameters)
                    {
                        // Sub-index 0 holds the count of mapped objects. Every other sub-index
                        // holds one packed mapping value, and these are added in the order the
                        // dictionary lists them.
                        if (parameter.SubIndex == 0)
                        {
                            _pdoMapping.NumberOfMappedObjects = parameter;
                        }
                        else
                        {
                            ParameterEntryProxy parameterEntry = GetMappedParameter(parameter);
                            // Values that name no known parameter are skipped, so the list can be
                            // shorter than the number of mapping sub-indexes.
                            if (parameterEntry != null)
                            {
                                var mappableParameter = new PdoMappableParameter();
                                mappableParameter.Parameter = parameterEntry;
                                _pdoMapping.AddMappedObject(mappableParameter);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes a mapping value that holds the index in bits 16 to 31, the sub-index in bits 8
        /// to 15 and the size in bits 0 to 7. This is the same layout PdoMapping.AssembleValue
        /// builds. For example, 0x20000310 gives index 0x2000 and sub-index 3. The size byte 0x10
        /// is ignored because the size comes from the entry found in the dictionary. Returns null
        /// when the value cannot be read.
        /// </summary>
        private ParameterEntryProxy GetMappedParameter(ParameterEntryProxy parameter)
        {
            ParameterEntryProxy foundParameterEntry = null;
            long value = 0;
            var errorMessage = string.Empty;
            if (parameter.GetValue(ref value, ref errorMessage))
            {
                const int shiftValue = 16;
                const int shiftByte = 8;

                var mappedIndex = value & 0xFFFF0000L;
                mappedIndex = mappedIndex >> shiftValue;
                var mappedSubIndex = value & 0xFF00L;
                mappedSubIndex = mappedSubIndex >> shiftByte;

                foundParameterEntry = ParameterDictionary.SearchParameter((ushort)mappedIndex, (byte)mappedSubIndex);
            }
            return foundParameterEntry;
        }

        #endregion

        #region Restore

        /// <summary>
        /// Returns "PDO n". Subclasses prefix this, and Add passes the name on to the mapping's
        /// error dialogs.
        /// </summary>
        protected virtual string GetName()
        {
            return string.Format("PDO {0}", Number);
        }

        /// <summary>
        /// Resets CobId to its default and adds the current NodeId value; for example, a default of
        /// 0x200 with node ID 3 gives 0x203. Returns false when CobId is null or either SetValue
        /// call fails. Nothing is written online here.
        /// </summary>
        public bool RestoreDefaultCobId()
        {
            var result = false;
            if (CobId != null)
            {
                var isSet = CobId.SetDefaultValue();
                if (isSet)
                {
                    var value = GetValueFromParameter(CobId);
                    value = value + GetValueFromParameter(NodeId);
                    var isSet2 = CobId.SetValue(value);
                    if (isSet2)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The success flag of GetValue is ignored; the value starts at 0.
        /// </summary>
        private long GetValueFromParameter(ParameterEntryProxy parameter)
        {
            long value = 0;
            var errorMessage = string.Empty;
            parameter.GetValue(ref value, ref errorMessage);
            return value;
        }

        /// <summary>
        /// The base version always fails; subclasses override it with their mapping index.
        /// </summary>
        public virtual bool RestoreDefaultMapping()
        {
            return false;
        }

        /// <summary>
        /// Rebuilds the mapping from the dictionary's default values without reading the device.
        /// Unlike InitializeMapping, it keeps the same PdoMapping instance and clears it first. It
        /// returns false when no mapping exists yet, and true even if no entry with the index is
        /// found.
        /// </summary>
        protected bool RestoreDefaultMapping(ushort index)
        {
            var result = false;
            if (ParameterDictionary != null)
            {
                var parameters = ParameterDictionary.ParameterEntryItems.Where(s => s.Index == index).ToList();
                
                if (_pdoMapping != null)
                {
                    _pdoMapping.RemoveMappedObjects();
                    foreach (ParameterEntryProxy parameter in parameters)
                    {
                        if (parameter.SubIndex == 0)
                        {
                            _pdoMapping.NumberOfMappedObjects = parameter;
                        }
                        else
                        {
                            ParameterEntryProxy parameterEntry = GetMappedDefaultParameter(parameter);
                            if (parameterEntry != null)
                            {
                                var mappableParameter = new PdoMappableParameter();
                                mappableParameter.Parameter = parameterEntry;
                                _pdoMapping.AddMappedObject(mappableParameter);
                            }
                        }
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Same decoding as GetMappedParameter, but applied to the entry's default value instead of
        /// the value read from the device.
        /// </summary>
        private ParameterEntryProxy GetMappedDefaultParameter(ParameterEntryProxy parameter)
        {
            ParameterEntryProxy foundParameterEntry = null;
            long value = 0;
            var errorMessage = string.Empty;
            if (parameter.GetDefaultValue(ref value, ref errorMessage))
            {
                const int shiftValue = 16;
                const int shiftByte = 8;

                var mappedIndex = value & 0xFFFF0000L;
                mappedIndex = mappedIndex >> shiftValue;
                var mappedSubIndex = value & 0xFF00L;
                mappedSubIndex = mappedSubIndex >> shiftByte;

                foundParameterEntry = ParameterDictionary.SearchParameter((ushort)mappedIndex, (byte)mappedSubIndex);
            }
            return foundParameterEntry;
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Adds an object to the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be added.</param>
        /// <returns>True, if successful.</returns>
        public bool Add(PdoMappableParameter parameter)
        {
            // The mapping refuses an object with the same index and sub-index as one already
            // mapped, or one larger than the bytes left, and shows a dialog naming this PDO. For
            // example, with 6 of 8 bytes used, a 4-byte object is refused.
            return PdoMapping.Add(parameter, Name);
        }

        /// <summary>
        /// Deletes an object from the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be deleted.</param>
        /// <returns>True, if successful.</returns>
        public bool Delete(PdoMappableParameter parameter)
        {
            // Removes the same instance; returns false when it is not in the list.
            return PdoMapping.Delete(parameter);
        }

        /// <summary>
        /// Moves an object up in the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be moved up.</param>
        /// <returns>True, if successful.</returns>
        public bool MoveUp(PdoMappableParameter parameter)
        {
            // Moves the object one place toward the front; refused when the list has fewer than
            // two entries or the object is already first.
            return PdoMapping.MoveUp(parameter);
        }

        /// <summary>
        /// Moves an object down in the PDO mapping.
        /// </summary>
        /// <param name="parameter">Parameter, that should be moved down.</param>
        /// <returns>True, if successful.</returns>
        public bool MoveDown(PdoMappableParameter parameter)
        {
            // Moves the object one place toward the end; refused when the list has fewer than two
            // entries or the object is already last.
            return PdoMapping.MoveDown(parameter);
        }

        /// <summary>
        /// Checks the same condition MoveUp uses, without changing the list.
        /// </summary>
        public bool IsPossibleMoveUp(PdoMappableParameter parameter)
        {
            return PdoMapping.IsPossibleToMoveUp(parameter);
        }

        /// <summary>
        /// Checks the same condition MoveDown uses, without changing the list.
        /// </summary>
        public bool IsPossibleMoveDown(PdoMappableParameter parameter)
        {
            return PdoMapping.IsPossibleToMoveDown(parameter);
        }

        #endregion
    }
}
