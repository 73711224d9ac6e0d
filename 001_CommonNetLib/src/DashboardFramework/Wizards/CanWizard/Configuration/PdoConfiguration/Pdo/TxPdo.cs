/*
 * Transmit-side PDO. Besides the base entries, it holds an inhibit-time entry and exposes bit 30
 * of the COB-ID as RtrActive. Its indexes come from the axis's transmit PDO ranges, offset by
 * Number - 1. It writes CobId, TransmissionType, InhibitTime and then the mapping, stopping at the
 * first failure.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo
{
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    /// <summary>
    /// A Tx-PDO.
    /// </summary>
    public class TxPdo : Pdo
    {
        public TxPdo(int number) : base(number)
        {
            
        }

        /// <summary>
        /// Written online between the base entries and the mapping.
        /// </summary>
        public ParameterEntryProxy InhibitTime { get; set; }

        /// <summary>
        /// Sets the RTR active bit for the PDO.
        /// </summary>
        public bool RtrActive
        {
            // False when CobId is null or its value cannot be read.
            get { return GetRtrActiveBitValue(CobId); }
            set
            {
                // Changes only bit 30 of the COB-ID value through SetValue, leaving bit 31
                // (IsValid) and the lower bits as they were. The online write happens in
                // WriteAllParameters.
                SetRtrActiveBitValue(CobId, value);
            }
        }

        private void SetRtrActiveBitValue(ParameterEntryProxy parameterEntry, bool value)
        {
            bool valueToSet = value;
            string errorMsg = string.Empty;
            long cobIdValue = 0;

            if ((parameterEntry != null) && parameterEntry.GetValue(ref cobIdValue, ref errorMsg))
            {
                cobIdValue = SetRtrActiveBitValue(valueToSet, ref cobIdValue);
                parameterEntry.SetValue(cobIdValue);
            }
        }

        /// <summary>
        /// Sets or clears bit 30; for example, 0x80000181 becomes 0xC0000181 when set. It updates
        /// newValue and also returns it, and the caller uses the returned value.
        /// </summary>
        private static long SetRtrActiveBitValue(bool rtrActive, ref long newValue)
        {
            if (rtrActive)
            {
                newValue = newValue | 0x40000000L;
            }
            else
            {
                newValue = newValue & ~0x40000000L;
            }
            return newValue;
        }

        private bool GetRtrActiveBitValue(long value)
        {
            return (value & 0x40000000L) != 0;
        }

        private bool GetRtrActiveBitValue(ParameterEntryProxy parameterEntry)
        {
            bool rtrActive = false;
            var value = (long)0;
            var errorMessage = string.Empty;

            if ((parameterEntry != null) && parameterEntry.GetValue(ref value, ref errorMessage))
            {
                rtrActive = GetRtrActiveBitValue(value);
            }
            return rtrActive;
        }

        public override bool Initialize()
        {
            var result = false;
            // Checks AxisInfo rather than Axis because the index ranges come from it.
            if (AxisInfo != null)
            {
                var canComm = AxisInfo.DcsCanOpenCommunication;
                // Number 1 selects the first index of each transmit range.
                result = base.Initialize((ushort)(canComm.TransmitPdoParameterMin.Index + Number - 1));
                result &= InitializeMapping((ushort)(canComm.TransmitPdoMappingMin.Index + Number - 1));
            }
            return result;
        }

        public override bool WriteAllParameters()
        {
            var result = false;
            if (Axis != null)
            {
                result = base.WriteAllParameters();
                if (result)
                {
                    // Tried only after the base writes succeed. A failure shows a dialog and skips
                    // the mapping write.
                    result = Axis.WriteParameter(InhibitTime, WriteAccessMode.Online);
                    if (!result)
                    {
                        CanErrorWarningDialogs.WriteObjectErrorDialog(Axis, InhibitTime);
                    }
                }
                if (result)
                {
                    result = PdoMapping.WriteAllParameters();
                }
            }
            return result;
        }

        public override bool RestoreDefaultMapping()
        {
            bool result = false;
            if (AxisInfo != null)
            {
                var canComm = AxisInfo.DcsCanOpenCommunication;
                // Uses the transmit mapping range. The base method returns false if Initialize has
                // not created the mapping.
                result = RestoreDefaultMapping((ushort)(canComm.TransmitPdoMappingMin.Index + Number - 1));
            }
            return result;
        }

        protected override string GetName()
        {
            return "Tx" + base.GetName();
        }
    }
}
