/*
 * Classifies a motor as DC, EC, or one of the two EC commutation kinds from a parameter model. The
 * single-argument overloads cast the parameter's raw numeric value straight to MotorType. The
 * overloads taking a text value find that text's position in the parameter's string enum range,
 * then read the number at the same position in its numeric enum range. When a value cannot be read
 * or the text is not found, the type is MotorType.Unknown and every check returns false.
 */
using System.Collections.Generic;

using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    public static class MotorTypeCheck
    {
        /// <summary>
        /// Uses the parameter's current raw value, not a text label.
        /// </summary>
        public static bool IsDcMotor(IParameterModel parameter)
        {
            bool isMotorDCmotor = false;
            var motorType  = GetMotorType(parameter);
            if (IsDcMotor(motorType))
            {
                isMotorDCmotor = true;
            }
            return isMotorDCmotor;
        }

        public static bool IsEcMotor(IParameterModel parameter)
        {
            bool isEcMotor = false;
            var motorType = GetMotorType(parameter);
            if (IsEcMotor(motorType))
            {
                isEcMotor = true;
            }
            return isEcMotor;
        }

        /// <summary>
        /// The text must match an entry of the string enum range exactly, since List.IndexOf uses
        /// ordinal string equality.
        /// </summary>
        public static bool IsEcMotor(string value, IParameterModel parameter)
        {
            bool isEcMotor = false;
            var motorType = GetMotorType(value, parameter);
            if (IsEcMotor(motorType))
            {
                isEcMotor = true;
            }
            return isEcMotor;
        }

        public static bool IsEcMotorBlockCommutated(string value, IParameterModel parameter)
        {
            bool isEcMotorBlockCommutated = false;
            var motorType = GetMotorType(value, parameter);
            if (IsEcMotorBlockCommutated(motorType))
            {
                isEcMotorBlockCommutated = true;
            }
            return isEcMotorBlockCommutated;
        }

        public static bool IsEcMotorSinusCommutated(string value, IParameterModel parameter)
        {
            bool isEcMotorSinusCommutated = false;
            var motorType = GetMotorType(value, parameter);
            if (IsEcMotorSinusCommutated(motorType))
            {
                isEcMotorSinusCommutated = true;
            }
            return isEcMotorSinusCommutated;
        }


        private static MotorType GetMotorType(IParameterModel parameter)
        {
            MotorType motorType = MotorType.Unknown;
            long val = 0;
            // A null parameter or a failed GetRawValue leaves the type Unknown; otherwise any
            // number is cast, including values with no named MotorType member.
            if (parameter != null && parameter.GetRawValue(ref val))
            {
                motorType = (MotorType)val;
            }
            return motorType;
        }

        private static MotorType GetMotorType(string textValue, IParameterModel parameter)
        {
            MotorType motorType = MotorType.Unknown;
            // Relies on the string and numeric enum ranges listing their entries in the same
            // order. For example, text at position 2 maps to the third numeric value.
            int index = GetValueIndex(textValue, parameter);
            if (index != -1)
            {
                motorType = (MotorType) GetValueAtIndex(index, parameter);
            }
            return motorType;
        }

        /// <summary>
        /// Returns 0 when the parameter is null, the numeric range cannot be read, or the index is
        /// past its end, so a found text can still resolve to the type numbered 0.
        /// </summary>
        private static long GetValueAtIndex(int index, IParameterModel parameter)
        {
            long value = 0;
            if (parameter != null)
            {
                List<long> values = new List<long>();
                if (parameter.GetEnumRange(ref values) && values.Count > index)
                {
                    value = values[index];
                }
            }
            return value;
        }

        private static int GetValueIndex(string value, IParameterModel parameter)
        {
            int index = -1;
            if (parameter != null)
            {
                List<string> values = new List<string>();
                if (parameter.GetEnumRange(ref values))
                {
                    // IndexOf returns -1 for text not in the range, which GetMotorType treats as
                    // Unknown.
                    index = values.IndexOf(value);
                }
            }
            return index;
        }

        private static bool IsDcMotor(MotorType motorType)
        {
            return motorType == MotorType.DcMotor;
        }

        private static bool IsEcMotor(MotorType motorType)
        {
            // Both commutation kinds count as EC motors.
            return motorType == MotorType.EcMotorBlockCommutated || motorType == MotorType.EcMotorSinusCommutated;
        }

        private static bool IsEcMotorBlockCommutated(MotorType motorType)
        {
            return motorType == MotorType.EcMotorBlockCommutated;
        }

        private static bool IsEcMotorSinusCommutated(MotorType motorType)
        {
            return motorType == MotorType.EcMotorSinusCommutated;
        }
    }
}
