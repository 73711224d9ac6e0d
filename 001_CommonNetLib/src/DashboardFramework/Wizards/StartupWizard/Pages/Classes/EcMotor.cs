/*
 * Derives, from a parameter's text enum range, the leading words shared by all entries that
 * MotorTypeCheck classifies as EC motors. It also defines mapping definition items for hall
 * sensor, incremental encoder, SSI encoding, SSI bit count and control structure choices. Each of
 * those items stores its enum value and unique id and starts out available.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    public static class EcMotor
    {
        /// <summary>
        /// Returns an empty string when the parameter is null, its enum range cannot be read, or no
        /// entry is an EC motor.
        /// </summary>
        public static string GetCommonEcMotorType(IParameterModel parameterModel)
        {
            string commonMotorType = String.Empty;
            List<string> motorTypeList = new List<string>();
            if (parameterModel != null && parameterModel.GetEnumRange(ref motorTypeList))
            {
                // With exactly one entry, the fixed default label becomes the starting point. A
                // matching entry is then reduced to the words it shares with that default rather
                // than replacing it.
                if (motorTypeList.Count == 1)//setup can be incomplete so this default case was added
                {
                    commonMotorType = "dravovan EC motor (BLDC) block commutation";
                }
                foreach (var motorType in motorTypeList)
                {
                    // Each entry's text is resolved to a motor type through the parameter's
                    // parallel numeric range.
                    if (MotorTypeCheck.IsEcMotor(motorType, parameterModel))
                    {
                        if (string.IsNullOrEmpty(commonMotorType))
                        {
                            commonMotorType = motorType;
                        }
                        else
                        {
                            // Folding pairwise narrows the result with each EC entry. For example,
                            // "A B C" and "A B D" give "A B", and then "A E" gives "A".
                            commonMotorType = GetCommonLabel(commonMotorType, motorType);
                        }
                    }
                }
            }
            return commonMotorType;
        }
        /// <summary>
        /// Compares the two labels word by word from the start and stops at the first differing
        /// word or at the end of the shorter label. Labels that differ in their first word give an
        /// empty string.
        /// </summary>
        private static string GetCommonLabel(string firstLabel, string secondLabel)
        {
            String commonString = string.Empty;
            bool found;
            int index = 0;

            // Splitting on single spaces means consecutive spaces yield empty words, which take
            // part in the comparison.
            string[] firstWordsLabel = firstLabel.Split(' ');
            string[] secondWordsLabel = secondLabel.Split(' ');

            do
            {
                found = false;
                // The range check comes first so AreWordsEqual never indexes past either array.
                if (IsIndexWithinRange(firstWordsLabel, secondWordsLabel, index) && AreWordsEqual(firstWordsLabel, secondWordsLabel, index))
                {
                    commonString = commonString + firstWordsLabel[index] + " "; ;
                    found = true;
                }
                index++;

            } while (found);

            // Removes the trailing space left after the last shared word.
            commonString = commonString.TrimEnd(' ');
            return commonString;
        }

        private static bool AreWordsEqual(string[] firstWordList, string[] secondWordList, int index)
        {
            return firstWordList[index] == secondWordList[index];
        }

        private static bool IsIndexWithinRange(string[] firstWordList, string[] secondWordList, int index)
        { 
            return firstWordList.Length > index && secondWordList.Length > index;
        }
    }

    /// <summary>
    /// Like the classes below, it only sets Type, UniqueId and Available = true, so GetTypeUniqueId
    /// lookups can find it by its enum value.
    /// </summary>
    public class HallSensorMappingDefinitionItem : BaseClasses.MappingDefinitionItem
    {
        public HallSensorMappingDefinitionItem(HallSensorType type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
        }
    }

    public class IncEncoderMappingDefinitionItem : BaseClasses.MappingDefinitionItem
    {
        public IncEncoderMappingDefinitionItem(IncEncoderType type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
        }
    }

    public class SsiEncodingMappingDefinitionItem : BaseClasses.MappingDefinitionItem
    {
        public SsiEncodingMappingDefinitionItem(SsiEncodingType type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
        }
    }

    public class SsiNumberOfBitsMappingDefinitionItem : BaseClasses.MappingDefinitionItem
    {
        public SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
        }
    }

    public class ControlStructureMappingDefinitionItem : BaseClasses.MappingDefinitionItem
    {
        public ControlStructureMappingDefinitionItem(ControlStructureBits type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
        }
    }


}
