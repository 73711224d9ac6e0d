namespace CommonNetLib.DashboardFramework.BaseClasses
{
    /// <summary>
    /// Maps raw EPOS4 analog input function codes to the device-independent
    /// EPredefinedFunctionality.
    /// </summary>
    public static class AnalogInputEnumerationConverter
    {
        #region Analoge Eingangs-Funktionalitäten

        #region Epos

        /// <summary>
        /// Vordefinierte Eingangsfunktionalitäten
        /// </summary>
        public enum EEpos4PredefinedFunctionality
        {
            /// <summary>
            /// Strom-Vorgabe
            /// </summary>
            SetValueCurrent = 8,

            /// <summary>
            /// Geschwindigkeits-Vorgabe
            /// </summary>
            SetValueVelocity = 9,

            /// <summary>
            /// Keine Funktionalität.
            /// </summary>
            None = 255
        }

        #endregion

        /// <summary>
        /// Vordefinierte Eingangsfunktionalitäten
        /// </summary>
        public enum EPredefinedFunctionality
        {
            /// <summary>
            /// Unbekannte Funktionalität.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Strom-Vorgabe
            /// </summary>
            SetValueCurrent = 1,

            /// <summary>
            /// Geschwindigkeits-Vorgabe
            /// </summary>
            SetValueVelocity = 2,

            /// <summary>
            /// Keine Funktionalität.
            /// </summary>
            None = 254
        }

        #endregion

        #region Konvertierung

        /// <summary>
        /// Konvertiert den Funktionalitäts-Wert in eine EPredefinedFunctionality 
        /// </summary>
        /// <param name="functionalityValue">Wert der Funktionalität</param>
        /// <param name="genericFunctionality">EPredefinedFunctionality, mit konvertierter Eingangsfunktionalität</param>
        /// <returns>true bei erfolgreicher Konvertierung</returns>
        public static bool ConvertToGenericFunctionalityEnumeration(long functionalityValue, out EPredefinedFunctionality genericFunctionality)
        {
            // The numbers differ between the two enums, so casting one to the other is wrong.
            // Example: 8 maps to SetValueCurrent (1), 9 to SetValueVelocity (2) and 255 to None
            // (254). Any other value maps to Unknown.
            switch (functionalityValue)
            {
                case (long)EEpos4PredefinedFunctionality.SetValueCurrent:
                    genericFunctionality = EPredefinedFunctionality.SetValueCurrent;
                    break;
                case (long)EEpos4PredefinedFunctionality.SetValueVelocity:
                    genericFunctionality = EPredefinedFunctionality.SetValueVelocity;
                    break;
                case (long)EEpos4PredefinedFunctionality.None:
                    genericFunctionality = EPredefinedFunctionality.None;
                    break;
                default:
                    genericFunctionality = EPredefinedFunctionality.Unknown;
                    break;
            }

            // The out value is always assigned. False means it is Unknown.
            return (EPredefinedFunctionality.Unknown != genericFunctionality);
        }

        #endregion
    }
}
