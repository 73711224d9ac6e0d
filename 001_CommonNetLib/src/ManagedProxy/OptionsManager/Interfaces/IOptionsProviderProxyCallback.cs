/*
 * Options are addressed by a group and name pair and read or written as Boolean, Int64 or String.
 * The callback also covers Int64 minimum and maximum bounds, enum entry lists and parent-option
 * details returned as group, name and type. Each setter mirrors a getter that takes the same group
 * and name.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.OptionsManager.Interfaces
{
    public interface IOptionsProviderProxyCallback
    {
        /// <summary>
        /// RegisterEvents names one option, while UnregisterEvents takes no arguments.
        /// </summary>
        bool RegisterEvents(String group, String name);
        bool UnregisterEvents();

        bool GetOptionValue(String group, String name, ref Boolean value);
        bool GetOptionValue(String group, String name, ref Int64 value);
        bool GetOptionValue(String group, String name, ref String value);

        bool GetOptionValueMin(String group, String name, ref Int64 valueMin);
        bool GetOptionValueMax(String group, String name, ref Int64 valueMax);

        /// <summary>
        /// The entry list is passed by ref here, but by value in SetOptionEnumEntries.
        /// </summary>
        bool GetOptionEnumEntries(String group, String name, ref List<String> enumEntries);

        bool GetParentOptionInfo(String group, String name, ref String parentGroup, ref String parentName, ref String parentType);

        bool SetOptionValue(String group, String name, Boolean value);
        bool SetOptionValue(String group, String name, Int64 value);
        bool SetOptionValue(String group, String name, String value);

        bool SetOptionValueMin(String group, String name, Int64 valueMin);
        bool SetOptionValueMax(String group, String name, Int64 valueMax);

        bool SetOptionEnumEntries(String group, String name, List<String> enumEntries);
    }
}
