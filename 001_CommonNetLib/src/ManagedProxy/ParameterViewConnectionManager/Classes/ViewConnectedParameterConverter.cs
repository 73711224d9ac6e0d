/*
 * Converts a ViewConnectedParameterPriority into an unsigned number: High gives 1, Middle gives 2
 * and Low gives 5. Any value outside these three members also gives 5.
 */
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes
{
    public class ViewConnectedParameterConverter
    {
        public static uint ToUint(ViewConnectedParameterPriority priority)
        {
            // The starting value of 5 is what an enum value without a case returns, so such a
            // value is treated like Low.
            var  prio = 5u;

            switch (priority)
            {
                case ViewConnectedParameterPriority.High:
                    prio = 1u;
                    break;
                case ViewConnectedParameterPriority.Middle:
                    prio = 2u;
                    break;
                case ViewConnectedParameterPriority.Low:
                    prio = 5u;
                    break;
            }
            return prio;
        }
    }
}
