/*
 * Receive-side PDO that takes its parameter and mapping indexes from the axis's receive PDO
 * ranges, offset by Number - 1, and writes its mapping after the base entries.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo
{
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    /// <summary>
    /// A Rx-PDO.
    /// </summary>
    public class RxPdo : Pdo
    {
        public RxPdo(int number) : base(number)
        {
        }

        public override bool Initialize()
        {
            var result = false;
            if (Axis != null)
            {
                var canComm = AxisInfo.DcsCanOpenCommunication;
                // Number 1 selects the first index of each range; for example, with
                // ReceivePdoMappingMin.Index 0x1600, RxPdo 3 uses 0x1602.
                result = base.Initialize((ushort)(canComm.ReceivePdoParameterMin.Index + Number - 1));
                // The mapping is loaded even if the parameter lookup failed; because of &=, the
                // result is true only when both steps succeed.
                result &= InitializeMapping((ushort)(canComm.ReceivePdoMappingMin.Index + Number - 1));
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
                    // Runs only after CobId and TransmissionType were written. PdoMapping writes a
                    // count of 0, clears the entries, writes each mapped object and then writes
                    // the real count.
                    result = PdoMapping.WriteAllParameters();
                }
            }
            return result;
        }

        public override bool RestoreDefaultMapping()
        {
            var result = false;
            if (Axis != null)
            {
                var canComm = AxisInfo.DcsCanOpenCommunication;
                // The base method keeps the existing mapping instance and returns false if
                // Initialize has not created one.
                result = base.RestoreDefaultMapping((ushort)(canComm.ReceivePdoMappingMin.Index + Number - 1));
            }
            return result;
        }
        
        protected override string GetName()
        {
            return "Rx" + base.GetName();
        }
    }
}
