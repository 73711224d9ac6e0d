/*
 * Builds the PDO mapping model for one axis and applies edits to it. On construction it gathers
 * every dictionary entry flagged as mappable, for receive and for transmit, into one list. Read
 * then reads the receive and transmit PDO communication parameters online and groups them by
 * object index into RxPdo and TxPdo entries. It also reads the node ID and hands that parameter to
 * every PDO. The assign, delete, move and restore methods delegate to the PDO and raise the
 * matching event only when the PDO reports success. PdoList is filled only by Read, so editing,
 * restoring and WriteAllParameters find no PDOs before it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Events;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration
{
    public class PdoConfiguration
    {
        #region FIELDS

        /// <summary>
        /// May be null; AxisInfo and the read helpers check it before use.
        /// </summary>
        private readonly AxisProxy _axis;
        private readonly ParameterDictionaryProxy _parameterDictionary;
        /// <summary>
        /// Holds both receive and transmit entries, all receive ones first, because the constructor
        /// builds them in that order.
        /// </summary>
        private List<PdoMappableParameter> _mappableParameters;
        /// <summary>
        /// Filled by Read, with all receive PDOs before all transmit PDOs.
        /// </summary>
        private List<Pdo.Pdo> _pdoList;

        #endregion

        #region EVENTS

        /// <summary>
        /// Every event passes the affected PDO and parameter; ParametersRestored passes a null
        /// parameter plus a first-time flag.
        /// </summary>
        public event EventHandler<MappedParameterEventArgs> ParameterAssigned;
        public event EventHandler<MappedParameterEventArgs> ParameterDeleted;
        public event EventHandler<MappedParameterEventArgs> ParameterMovedUp;
        public event EventHandler<MappedParameterEventArgs> ParameterMovedDown;
        public event EventHandler<MappedParameterEventArgs> ParametersRestored;

        /// <summary>
        /// Copying the delegate to a local first means a handler removed by another thread between
        /// the null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnParameterAssigned(MappedParameterEventArgs e)
        {
            var handler = ParameterAssigned;
            handler?.Invoke(this, e);
        }

        protected virtual void OnParameterDeleted(MappedParameterEventArgs e)
        {
            var handler = ParameterDeleted;
            handler?.Invoke(this, e);
        }

        protected virtual void OnParameterMovedUp(MappedParameterEventArgs e)
        {
            var handler = ParameterMovedUp;
            handler?.Invoke(this, e);
        }

        protected virtual void OnParameterMovedDown(MappedParameterEventArgs e)
        {
            var handler = ParameterMovedDown;
            handler?.Invoke(this, e);
        }

        protected virtual void OnParametersRestored(MappedParameterEventArgs e)
        {
            var handler = ParametersRestored;
            handler?.Invoke(this, e);
        }

        #endregion

        #region CONSTRUCTORS


        /// <summary>
        /// Only the mappable-parameter list is built here; the PDOs themselves are created later by
        /// Read. An entry flagged as both receive and transmit mappable gets two wrappers, one
        /// RxPdoMappableParameter and one TxPdoMappableParameter.
        /// </summary>
        public PdoConfiguration(AxisProxy axis, ParameterDictionaryProxy parameterDictionary)
        {
            _axis = axis;
            _parameterDictionary = parameterDictionary;

            CreateMappableReceiveObjects();
            CreateMappableTransmitObjects();
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Null whenever _axis is null.
        /// </summary>
        private IAxisInfo AxisInfo => _axis?.AxisInfo;

        /// <summary>
        /// Created empty on first read. Setting it to null makes the next read create a fresh empty
        /// list.
        /// </summary>
        public List<PdoMappableParameter> MappableParameters { get => _mappableParameters ?? (_mappableParameters = new List<PdoMappableParameter>()); set => _mappableParameters = value; }

        public List<Pdo.Pdo> PdoList => _pdoList ?? (_pdoList = new List<Pdo.Pdo>());

        #endregion

        #region METHODS

        /// <summary>
        /// Scans the whole dictionary in its own order; with no dictionary, no receive entries are
        /// added.
        /// </summary>
        private void CreateMappableReceiveObjects()
        {
            if (_parameterDictionary != null)
            {
                foreach (var parameter in _parameterDictionary.ParameterEntryItems)
                {
                    if (parameter.IsMappableReceiveParameter)
                    {
                        var newPdoParameter = new RxPdoMappableParameter()
                        {
                            Parameter = parameter
                        };
                        MappableParameters.Add(newPdoParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as the receive pass, keyed on the transmit flag, so transmit entries follow
        /// all receive entries.
        /// </summary>
        private void CreateMappableTransmitObjects()
        {
            if (_parameterDictionary != null)
            {
                foreach (var parameter in _parameterDictionary.ParameterEntryItems)
                {
                    if (parameter.IsMappableTransmitParameter)
                    {
                        var newPdoParameter = new TxPdoMappableParameter()
                        {
                            Parameter = parameter
                        };
                        MappableParameters.Add(newPdoParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Uses non-short-circuit &amp; so all four steps run even after a failure, in this order.
        /// The PDOs must exist before AddNodeIdReferenceToPdos runs, or they get no node ID.
        /// Returns true only when every step succeeds.
        /// </summary>
        public bool Read()
        {
            return ReadReceiveConfiguration() & ReadTransmitConfiguration() & ReadNodeIdConfiguration() & AddNodeIdReferenceToPdos();
        }

        /// <summary>
        /// Looks up the node ID entry by the index and subindex taken from the axis drive
        /// description. That same parameter object is assigned to every PDO, receive and transmit
        /// alike.
        /// </summary>
        private bool AddNodeIdReferenceToPdos()
        {
            var succeed = false;

            if (_parameterDictionary != null && AxisInfo != null)
            {
                var nodeIdParameter = _parameterDictionary.SearchParameter(
                    AxisInfo.DcsDeviceDrive.NodeId.Index,
                    AxisInfo.DcsDeviceDrive.NodeId.SubIndex);

                foreach (var pdo in PdoList)
                {
                    pdo.NodeId = nodeIdParameter;
                }

                succeed = true;
            }

            return succeed;
        }

        /// <summary>
        /// Returns true whenever the dictionary and axis info exist; the outcome of ReadParameter
        /// is not examined.
        /// </summary>
        private bool ReadNodeIdConfiguration()
        {
            var succeed = false;

            if (_parameterDictionary != null && AxisInfo != null)
            {
                var nodeIdParameter = _parameterDictionary.SearchParameter(
                    AxisInfo.DcsDeviceDrive.NodeId.Index, 
                    AxisInfo.DcsDeviceDrive.NodeId.SubIndex);

                _axis.ReadParameter(nodeIdParameter, ReadAccessMode.Online);

                succeed = true;
            }

            return succeed;
        }

        /// <summary>
        /// Takes every dictionary entry whose Index lies in the inclusive receive range and reads
        /// them online in a single call; that call's result is the return value. A new RxPdo starts
        /// each time the Index differs from the previous entry's, so the entries for one index must
        /// be contiguous in dictionary order. For example, indices 10, 10, 10, 11, 11 give RxPdo(1)
        /// with three entries and RxPdo(2) with two.
        /// </summary>
        private bool ReadReceiveConfiguration()
        {
            var succeed = false;

            var command = AxisInfo.DcsCanOpenCommunication;

            int counter = 1;
            RxPdo pdo = null;
            // Starting at 0 makes the first entry open a PDO. An entry whose own Index is 0 would
            // open none and leave pdo null, which the null check below guards against.
            ushort pdoIndex = 0;

            var parameters = (from items in _parameterDictionary.ParameterEntryItems
                where items.Index >= command.ReceivePdoParameterMin.Index && items.Index <= command.ReceivePdoParameterMax.Index
                select items).ToList();

            if (_axis != null)
            {
                succeed = _axis.ReadParameters(parameters, ReadAccessMode.Online);

                foreach (var parameter in parameters)
                {
                    if (pdoIndex != parameter.Index)
                    {
                        pdo = new RxPdo(counter)
                        {
                            ParameterDictionary = _parameterDictionary,
                            Axis = _axis
                        };
                        PdoList.Add(pdo);
                        pdoIndex = parameter.Index;
                        counter++;
                    }

                    if (pdo != null)
                    {
                        // Subindex 1 supplies the COB-ID and subindex 2 the transmission type.
                        // Other subindices, such as 0, are read but not stored on the PDO.
                        if (parameter.SubIndex == 1)
                        {
                            pdo.CobId = parameter;
                        }

                        if (parameter.SubIndex == 2)
                        {
                            pdo.TransmissionType = parameter;
                        }

                        // Runs after every entry of the group, so it repeats as fields fill in;
                        // only the last call for an index sees all of them.
                        pdo.Initialize();
                    }
                }
            }

            return succeed;
        }

        /// <summary>
        /// Mirrors ReadReceiveConfiguration over the transmit range, numbering TxPdo objects from 1
        /// on their own count. It also maps subindex 3 to the inhibit time.
        /// </summary>
        private bool ReadTransmitConfiguration()
        {
            var succeed = false;

            var command = AxisInfo.DcsCanOpenCommunication;

            int counter = 1;
            TxPdo pdo = null;
            ushort pdoIndex = 0;

            var parameters = (from items in _parameterDictionary.ParameterEntryItems
                where items.Index >= command.TransmitPdoParameterMin.Index && items.Index <= command.TransmitPdoParameterMax.Index
                select items).ToList();

            if (_axis != null)
            {
                succeed = _axis.ReadParameters(parameters, ReadAccessMode.Online);

                foreach (var parameter in parameters)
                {
                    if (pdoIndex != parameter.Index)
                    {
                        pdo = new TxPdo(counter)
                        {
                            ParameterDictionary = _parameterDictionary,
                            Axis = _axis
                        };
                        PdoList.Add(pdo);
                        pdoIndex = parameter.Index;
                        counter++;
                    }

                    if (pdo != null)
                    {
                        if (parameter.SubIndex == 1)
                        {
                            pdo.CobId = parameter;
                        }

                        if (parameter.SubIndex == 2)
                        {
                            pdo.TransmissionType = parameter;
                        }

                        if (parameter.SubIndex == 3)
                        {
                            pdo.InhibitTime = parameter;
                        }
                        pdo.Initialize();
                    }
                }
            }

            return succeed;
        }

        /// <summary>
        /// Writes PDOs in list order and stops at the first failure, so the PDOs after it are not
        /// written. An empty list returns true.
        /// </summary>
        public bool WriteAllParameters()
        {
            var succeed = true;

            foreach (var pdo in PdoList)
            {
                if (!pdo.WriteAllParameters())
                {
                    succeed = false;
                    break;
                }
            }

            return succeed;
        }

        /// <summary>
        /// Whether the parameter fits is left to pdo.Add. A null argument returns false and raises
        /// no event.
        /// </summary>
        public bool AssignParameter(Pdo.Pdo pdo, PdoMappableParameter parameter)
        {
            var succeed = false;

            if (pdo != null && parameter != null)
            {
                succeed = pdo.Add(parameter);

                if (succeed)
                {
                    OnParameterAssigned(new MappedParameterEventArgs(pdo, parameter));
                }
            }

            return succeed;
        }

        /// <summary>
        /// Same pattern as AssignParameter, delegating to pdo.Delete and raising ParameterDeleted
        /// only on success.
        /// </summary>
        public bool DeleteParameter(Pdo.Pdo pdo, PdoMappableParameter parameter)
        {
            var succeed = false;

            if (pdo != null && parameter != null)
            {
                succeed = pdo.Delete(parameter);

                if (succeed)
                {
                    OnParameterDeleted(new MappedParameterEventArgs(pdo, parameter));
                }
            }

            return succeed;
        }

        /// <summary>
        /// Delegates ordering to pdo.MoveUp; ParameterMovedUp fires only when it reports success.
        /// </summary>
        public bool MoveParameterUp(Pdo.Pdo pdo, PdoMappableParameter parameter)
        {
            var succeed = false;

            if (pdo != null && parameter != null)
            {
                succeed = pdo.MoveUp(parameter);

                if (succeed)
                {
                    OnParameterMovedUp(new MappedParameterEventArgs(pdo, parameter));
                }
            }

            return succeed;
        }

        /// <summary>
        /// Delegates ordering to pdo.MoveDown; ParameterMovedDown fires only when it reports
        /// success.
        /// </summary>
        public bool MoveParameterDown(Pdo.Pdo pdo, PdoMappableParameter parameter)
        {
            var succeed = false;

            if (pdo != null && parameter != null)
            {
                succeed = pdo.MoveDown(parameter);

                if (succeed)
                {
                    OnParameterMovedDown(new MappedParameterEventArgs(pdo, parameter));
                }
            }

            return succeed;
        }

        /// <summary>
        /// Checks only the byte budget and leaves the PDO unchanged, so it can run before
        /// AssignParameter.
        /// </summary>
        public bool CanAssignParameter(Pdo.Pdo pdo, PdoMappableParameter parameter)
        {
            var succeed = false;

            if (pdo != null && parameter != null)
            {
                // Less-than-or-equal: a parameter that would fill the PDO exactly is accepted, for
                // example 4 used plus 4 new bytes against a maximum of 8 gives true.
                succeed = pdo.UsedNumberOfBytes + parameter.SizeInBytes <= pdo.MaxNumberOfBytes;
            }

            return succeed;
        }

        /// <summary>
        /// Restores the COB-ID of each PDO of the given type, in list order. It stops at the first
        /// failure, and PDOs already restored stay restored. The first-time flag is true only on
        /// the first event, so three receive PDOs give true, false, false. With no matching PDO it
        /// returns true and raises nothing.
        /// </summary>
        public bool RestoreDefaultCobIds(PdoType pdoType)
        {
            var succeed = true;
            var isFirstTime = true;
            foreach (var pdo in PdoList)
            {
                if (IsPdoOfType(pdo, pdoType))
                {
                    if (!pdo.RestoreDefaultCobId())
                    {
                        succeed = false;
                        break;
                    }
                    OnParametersRestored(new MappedParameterEventArgs(pdo, null, isFirstTime));

                    isFirstTime = false;
                }
            }

            return succeed;
        }

        /// <summary>
        /// Same loop as RestoreDefaultCobIds, but restores each PDO's default mapping, with the
        /// same stop-on-failure rule and first-time flag.
        /// </summary>
        public bool RestoreDefaultMappings(PdoType pdoType)
        {
            var succeed = true;
            var isFirstTime = true;
            foreach (var pdo in PdoList)
            {
                if (IsPdoOfType(pdo, pdoType))
                {
                    if (!pdo.RestoreDefaultMapping())
                    {
                        succeed = false;
                        break;
                    }
                    OnParametersRestored(new MappedParameterEventArgs(pdo, null, isFirstTime));

                    isFirstTime = false;
                }
            }

            return succeed;
        }

        /// <summary>
        /// Decides by runtime type, so a Pdo that is neither RxPdo nor TxPdo matches neither value.
        /// </summary>
        private bool IsPdoOfType(Pdo.Pdo pdo, PdoType type)
        {
            return ((type == PdoType.Receive && pdo is RxPdo) ||
                    (type == PdoType.Transmit && pdo is TxPdo));
        }

        #endregion

        /// <summary>
        /// Selects which subset of PdoList the restore methods act on.
        /// </summary>
        public enum PdoType
        {
            Receive,
            Transmit
        }
    }
}
