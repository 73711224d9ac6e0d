/*
 * Presents one command trace record for display, forwarding the proxy's command, nested trace
 * items and index, and turning its duration and absolute time into strings. The duration is
 * treated as microseconds, divided by 1000 and printed with a fixed-width pattern. The absolute
 * time is a TimeSpan rendered in general long format and then trimmed. Each getter returns null,
 * zero or an empty string when the proxy is null.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data
{
    public class CommandTraceItemViewModel : ModelBase
    {
        //******************************************************************   
        //  Class Fields
        //******************************************************************          
        private readonly CommandTraceItemProxy _commandTraceItemProxy;
       
        /// <summary>
        /// A null proxy is accepted, and every getter falls back to its default.
        /// </summary>
        public CommandTraceItemViewModel(CommandTraceItemProxy proxy)
        {
            _commandTraceItemProxy = proxy;
        }

        //******************************************************************   
        //  Class Properties
        //******************************************************************        
        public AnalyzerCommandProxy Command
        {
            get
            {
                AnalyzerCommandProxy command = null;

                if (_commandTraceItemProxy != null)
                {
                    command = _commandTraceItemProxy.Command;
                }

                return command;
            }            
        }

        //Summarized CommandTraceItem (SUM)

        public List<CommandTraceItemProxy> CommandTraceItems
        {
            get
            {
                // With no proxy this returns null rather than an empty list, so bindings must
                // handle null.
                List<CommandTraceItemProxy> commandTraceItems = null;

                if (_commandTraceItemProxy != null)
                {
                    commandTraceItems = _commandTraceItemProxy.CommandTraceItems;
                }

                return commandTraceItems;
            }
        }

        //index
        public uint Index
        {
            get
            {
                uint index = 0;

                if (_commandTraceItemProxy != null)
                {
                    index = _commandTraceItemProxy.Index;
                }

                return index;
            }
        }

        public string Duration
        {
            get { return GetFormattedDuration(); }            
        }

        /// <summary>
        /// Converts microsecond to milisecond
        /// </summary>
        private double ConvertMicrosecondToMilisecond(double durationMicroSec)
        {
            return durationMicroSec/1000.0;
        }
        
        private string GetFormattedDuration()
        {
            string formatedDuration = string.Empty;
            if (_commandTraceItemProxy != null)
            {
                // The proxy's Duration is treated as microseconds, so 1500 becomes 1.5 ms.
                double durMiliSec = ConvertMicrosecondToMilisecond(_commandTraceItemProxy.Duration);
                // The pattern pads the integer part to at least four digits and keeps up to three
                // decimals, using the current culture's separator. For example, 1.5 gives
                // "0001.5", 1234.567 gives "1234.567", and 12345.678 keeps all its digits as
                // "12345.678".
                formatedDuration = durMiliSec.ToString("0000.###");
            }
            return formatedDuration;
        }

        public string AbsoluteTime
        {
            get { return GetFormattedAbsoluteTime(); }                            
        }

        /// <summary>
        /// Format TimeSpan  HH:MM:SS.sss
        /// </summary>
        private string FormatToMiliseconds(TimeSpan duration)
        {
            // G always includes days and seven fractional digits, for example
            // "0:12:10:11.1575010".
            string formattedString = duration.ToString("G");

            if (formattedString.Length > 4)
            {
             //remove last 4 characters of the string as they represent microsecond  -> 12:10:11.1575010
             formattedString = formattedString.Substring(0, formattedString.Length - 4);

             //remove days
             int index = formattedString.IndexOf(":", StringComparison.Ordinal) + 1;
             // Everything after the first colon is kept, which drops the days. For example,
             // "0:12:10:11.157" becomes "12:10:11.157". For spans of a day or more the days are
             // lost, so "1:02:00:00.0000000" becomes "02:00:00.000".
             int length = formattedString.Length - index;

             if (formattedString.Length >= index + length)
             {
                 formattedString = formattedString.Substring(index, length);
             }
            }
                 
            return formattedString;
        }

        /// <summary>
        /// Returns formatted absolute time
        /// </summary>
        private string GetFormattedAbsoluteTime()
        {
            string formatedTime = string.Empty;

            if (_commandTraceItemProxy != null)
            {
                formatedTime = FormatToMiliseconds(_commandTraceItemProxy.AbsoluteTime);
            }

            return formatedTime;
        }
    }
}
