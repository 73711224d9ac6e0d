/*
 * Replaces the range a wrapped parameter reports with the fixed span 0 to 2147483647, and offers
 * 4294967295 as the single extra value outside that span. Every ConvertRange overload writes the
 * same bounds, whether the caller works in long or ulong.
 */
using System.Collections.ObjectModel;

using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Windows.Classes
{
    public class PositionWindowModel : ParameterModelConverter, IParameterExtendedRange
    {
        #region Constants

        /// <summary>
        /// Equals 2^32 − 1, which lies above MaxValue, so this value is reachable only through
        /// IntValueExtendedRange. WindowsPageViewModel repeats the number in
        /// InitPositionWindowActivatorViewModel, so the two must stay in step.
        /// </summary>
        private const long DisableValue = 4294967295;
        private const long MinValue = 0;
        private const long MaxValue = 2147483647;

        #endregion


        private readonly ObservableCollection<long> _intValueExtendedRange = new ObservableCollection<long>()
        {
            DisableValue
        };


        #region ParameterModelConverter overrides

        protected override bool ConvertRange(ref long minValue, ref long maxValue)
        {
            minValue = MinValue;
            maxValue = MaxValue;

            return true;
        }

        /// <summary>
        /// Any incoming bounds are discarded, and the message arguments are left untouched.
        /// </summary>
        protected override bool ConvertRange(ref long minValue, ref long maxValue, ref string minMessage, ref string maxMessage)
        {
            minValue = MinValue;
            maxValue = MaxValue;

            return true;
        }

        /// <summary>
        /// Both constants are non-negative, so the casts to ulong keep their values exactly.
        /// </summary>
        protected override bool ConvertRange(ref ulong minValue, ref ulong maxValue)
        {
            minValue = (ulong)MinValue;
            maxValue = (ulong)MaxValue;

            return true;
        }

        protected override bool ConvertRange(ref ulong minValue, ref ulong maxValue, ref string minMessage, ref string maxMessage)
        {
            minValue = (ulong)MinValue;
            maxValue = (ulong)MaxValue;

            return true;
        }

        #endregion


        #region IParameterExtendedRange implementation

        /// <summary>
        /// The same collection instance is returned on every read, so a value added to it later is
        /// seen by every reader of this model.
        /// </summary>
        public ObservableCollection<long> IntValueExtendedRange
        {
            get
            {
                return _intValueExtendedRange;
            }
        }

        #endregion
    }
}
