/*
 * Formats diagnostic text by reflection. It builds a dump of an object's public properties, tagged
 * with a calling method taken from the stack, and a "Type::method" source tag used by the loggers.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Collections.Concurrent;
using System.Reflection;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Helpers
{
    public static class ReflectHelper
    {
        public static string ObjectPropertiesToString<T>(T objectToConvert, string format ="{0} = '{1}', ")
        {
            // Frame 0 is this method, so frame 6 names the method six calls up the stack; the text
            // depends on how deep the caller sits.
            int level = 6;
            var textBuilder = new StringBuilder();

            var stackTrace = new StackTrace();
            var stackFrame = stackTrace.GetFrame(level);
            var callingMethod = stackFrame.GetMethod();

            if ( objectToConvert != null )
            {
                // Keeps the text after the last dot of the runtime type name, so "A.B.StartEvent"
                // becomes "StartEvent".
                string textualWixEventType = objectToConvert.GetType().ToString();
                int indexOfDot = textualWixEventType.LastIndexOf(".", StringComparison.Ordinal);
                textualWixEventType = textualWixEventType.Substring(indexOfDot + 1);
                textBuilder.Append("EventType: " + textualWixEventType);
            }

            textBuilder.Append(string.Format("[{0}  ({1}: ", callingMethod, typeof (T).Name));

            // Properties come from the static type T, not the runtime type, and each is written
            // with format: X = 1 and Y = 2 give "X = '1', Y = '2', ", keeping the trailing
            // separator.
            foreach ( var prop in typeof (T).GetProperties() )
            {
                textBuilder.AppendFormat(format, prop.Name, prop.GetValue(objectToConvert, null));
            }

            textBuilder.AppendFormat(")]");

            return textBuilder.ToString();
        }

        #region " GetClassMethodInfo "

        /// <summary>
        /// Uses the type name without its namespace; a null methodName shows as "Null".
        /// </summary>
        public static string GetClassMethodInfo(Type type, string methodName)
        {
            var methodInfo = GetClassType(type) + "::" + (methodName ?? "Null");
            return methodInfo;
        }


        private static string GetClassType(Type type)
        {
            return type.Name;
        }

        #endregion
    }
}
