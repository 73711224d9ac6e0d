using System.Diagnostics;
using System.Threading;

namespace InstallerNetLib.Helpers
{
    /// <summary>
    /// Helps during debugging. Used for testing purposes only
    /// </summary>
    public class DebuggerHelper
    {
        /// <summary>
        /// Sometimes it's easier to run some other executable for debugging purposes.
        /// For that reason we need to get time to attach debugger to this process.
        /// Add call of this method at startup of executable will solve the problem.
        /// </summary>
        /// <param name="waitInSec">Time how long can we wait</param>
        public static void WaitForDebugger(int waitInSec)
        {
            // Counted in whole seconds, e.g. 5 gives at most five one-second sleeps. The check
            // runs before each sleep, so an attached debugger returns at once.
            var msTicks = waitInSec*1000;
            while (!Debugger.IsAttached)
            {
                Thread.Sleep(1000);
                msTicks -= 1000;
                if (msTicks <= 0)
                    break;
            }    
        }

        /// <summary>
        /// Are we running debug build?
        /// </summary>
        /// <returns>True if debuggable attribute is turned on, otherwise false</returns>
        public static bool IsDebugBuild()
        {
            var res = false;
            var atr = GetAssemblyAttribute<DebuggableAttribute>();
            if (atr != null)
            {
                // Debug builds disable the JIT optimizer. Without the attribute the result is
                // false.
                res = atr.IsJITOptimizerDisabled;
            }
            return res;
        }

        static T GetAssemblyAttribute<T>()
        {
            T localAtr;
            localAtr = default(T); //set null value
            // Only attributes declared on this assembly are read. The first one of type T wins;
            // default(T) is returned when none is found.
            var xs = typeof(DebuggerHelper).Assembly.GetCustomAttributes(typeof(T), false);
            if (xs.Length > 0)
            {
                foreach (var xAtr in xs)
                {
                    if (xAtr is T)
                    {
                        localAtr = (T) xAtr;
                        break; //we have our result
                    }
                }
            }
            return localAtr;
        }
    }
}
