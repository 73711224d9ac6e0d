/*
 * Presents a frame-checking parameter as a choice between two texts while the wrapped source
 * parameter model stores a number. When the source is already an enum, each member passes the call
 * straight through to it. Otherwise it supplies the two texts itself. On read it maps "0x0000" and
 * "0x0001" to those texts, and on set it writes 0 or 1. Every member reads SourceParameterModel,
 * so the source must be assigned before use.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.ParameterModels
{
    public class CheckFrameParameterModel : ParameterModelConverter
    {
        #region Constants

        const string NoFrameChecking = "No frame checking";
        const string FrameChecking = "Frame start and end bit checking";

        #endregion

        #region Conditioned Properties

        /// <summary>
        /// When the source is an enum it already reports Enum. Otherwise Enum is reported so that
        /// the numeric value is offered as a choice list.
        /// </summary>
        public override DataType DataType
        {
            get
            {
                var ret = DataType.Unknown;

                if (IsDataTypeEnum)
                {
                    if (SourceParameterModel != null)
                    {
                        ret = SourceParameterModel.DataType;
                    }
                }
                else
                {
                    ret = DataType.Enum;
                }

                return ret;
            }
        }

        #endregion

        #region public

        /// <summary>
        /// For a non-enum source the list gets the two fixed texts, but only when T is string. Any
        /// other T returns false and adds nothing.
        /// </summary>
        public override bool GetEnumRange<T>(ref List<T> enumRange)
        {
            bool ret = false;

            if (IsDataTypeEnum)
            {
                if (SourceParameterModel != null)
                {
                    ret = SourceParameterModel.GetEnumRange(ref enumRange);
                }
            }
            else
            {
                ret = InitEnumRange(enumRange);
            }

            return ret;
        }

        /// <summary>
        /// For a non-enum source only the two exact texts are accepted. Any other text returns
        /// false without writing, and so does a null source.
        /// </summary>
        public override bool SetValue(string value)
        {
            bool ret = false;

            if (SourceParameterModel != null)
            {
                if (IsDataTypeEnum)
                {
                    ret = SourceParameterModel.SetValue(value);
                }
                else
                {
                    long newValue = 0;
                    if (ConvertTargetValue(value, ref newValue))
                    {
                        ret = SourceParameterModel.SetValue(newValue);
                    }
                }
            }
            return ret;
        }

        #endregion

        #region private

        /// <summary>
        /// Reads the source directly, so SourceParameterModel must be non-null when this is
        /// evaluated.
        /// </summary>
        bool IsDataTypeEnum => SourceParameterModel.DataType == DataType.Enum;

        private static bool InitEnumRange<T>(List<T> enumRange)
        {
            bool ret = false;

            if (typeof (T) == typeof (string))
            {
                string newEnum = NoFrameChecking;
                // The cast through object is needed to store a string in a List<T> once T is known
                // to be string.
                enumRange.Add((T) (object) newEnum);

                newEnum = FrameChecking;
                enumRange.Add((T) (object) newEnum);

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// An enum source's text is left as it is. Otherwise the raw hex text is mapped to a
        /// choice. Unit and format are not used.
        /// </summary>
        protected override bool ConvertSourceValue(ref string value, ref string unit, ValueFormat format)
        {
            bool ret;
            if (IsDataTypeEnum)
            {
                ret = true;
            }
            else
            {
                ret = ConvertSourceValue(ref value);
            }

            return ret;
        }

        private bool ConvertSourceValue(ref string value)
        {
            bool ret = true;

            // Only these two exact spellings are recognised. For example, "0x1" or "0x0002"
            // returns false and leaves value unchanged.
            switch (value)
            {
                case "0x0000":
                    value = NoFrameChecking;
                    break;
                case "0x0001":
                    value = FrameChecking;
                    break;
                default:
                    ret = false;
                    break;
            }

            return ret;
        }
        
        private bool ConvertTargetValue(string value, ref long newValue)
        {
            bool ret = true;

            // The exact inverse of the read mapping: the first text gives 0 and the second gives
            // 1.
            if (value == NoFrameChecking)
            {
                newValue = 0;
            }
            else if (value == FrameChecking)
            {
                newValue = 1;
            }
            else
            {
                ret = false;
            }

            return ret;
        }
        #endregion

    }

}
