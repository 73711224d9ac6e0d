/*
 * Turns a WPF TextBox into a numeric editor that parses, validates and reformats its text as a
 * decimal integer, a zero-padded hexadecimal value with a "0x" prefix, or a fixed-point double,
 * each optionally followed by a space and a unit; DF_TEXT leaves it an ordinary text box. Key-down
 * saves the caret, selection, key and hex width. Preview text input then rejects characters the
 * format does not allow and turns "-", "+" and "!" into flags that the next update consumes. Each
 * text change runs UpdateValue, which strips the unit, parses into IntValue or DoubleValue,
 * validates against the extended list, min/max and rounding increment, writes the recomposed text
 * back and corrects the caret. The _update flag is cleared around programmatic writes to Text,
 * CaretIndex and SelectionLength so those writes do not start another update or unit clamp.
 * Validation results go to the read-only ValidValue and to a tooltip that a timer closes again.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Threading;
using CommonNetLib.Themes;

namespace CommonNetLib.Controls.TextBoxCtrl
{
    /// <summary>
    /// Behaviour depends mostly on DataFormat: the handlers check it first, and DF_TEXT skips
    /// parsing, unit clamping, select-on-focus and validation.
    /// </summary>
    public class DaltelixTextBox : TextBox
    {
        #region define enum

        /// <summary>
        /// Chooses how Text is parsed and shown: DF_INT as decimal, DF_HEX as hex with a "0x"
        /// prefix, DF_DOUBLE as fixed point with DecimalPlaces digits, DF_TEXT without parsing;
        /// DF_TEXT is the registered default.
        /// </summary>
        public enum EDataFormat
        {
            DF_INT,
            DF_HEX,
            DF_DOUBLE,
            DF_TEXT
        };

        /// <summary>
        /// Integer width and signedness used in hex mode for parsing, sign flips, bitwise not and
        /// the default digit count; DT_UNKNOWN, the default, sizes the hex field from the current
        /// value instead.
        /// </summary>
        public enum EDataType
        {
            DT_UNKNOWN,
            DT_INT8,
            DT_UINT8,
            DT_INT16,
            DT_UINT16,
            DT_INT32,
            DT_UINT32,
            DT_INT64,
            DT_UINT64
        };

        /// <summary>
        /// User edits are validated in both modes because OnTextChanged passes true; in
        /// OnValueChangeOnly mode, changes to the limits, unit text, rounding increment or DataType
        /// reformat the text with validation turned off.
        /// </summary>
        public enum EValidateMode
        {
            OnAnyChange,
            OnValueChangeOnly
        };
        #endregion

        #region define constants

        const string MinusString = "-";
        const string PeriodString = ".";
        const string PlusString = "+";
        const string WhiteSpaceString = " ";
        const string ZeroString = "0";
        /// <summary>
        /// Milliseconds the range tooltip stays open; ToolTipTimeout starts at this value.
        /// </summary>
        const int DefaultToolTipTimeout = 2000;
        /// <summary>
        /// Extra milliseconds added when a Min/Max message is appended to the tooltip, so with the
        /// default timeout the popup stays open for 4000 ms instead of 2000 ms.
        /// </summary>
        const int RemarkToolTipTimeoutOffset = 2000;

        #endregion

        #region dependency properties

        private static readonly DependencyProperty DataTypeProperty;
        private static readonly DependencyProperty DataFormatProperty;
        private static readonly DependencyProperty DecimalPlacesProperty;
        private static readonly DependencyProperty HexDigitsCountProperty;
        private static readonly DependencyProperty DoubleValueMaxProperty;
        private static readonly DependencyProperty DoubleValueMinProperty;
        private static readonly DependencyProperty DoubleValueProperty;
        private static readonly DependencyProperty IntValueMaxProperty;
        private static readonly DependencyProperty IntValueMinProperty;
        private static readonly DependencyProperty IntValueProperty;
        private static readonly DependencyProperty IntValueExtendedRangeProperty;
        private static readonly DependencyProperty MaxMessageProperty;
        private static readonly DependencyProperty MinMessageProperty;
        private static readonly ResourceDictionary ResourceDictionary;
        private static readonly DependencyProperty RoundingIncrementProperty;
        private static readonly DependencyProperty UnitTextProperty;
        private static readonly DependencyProperty ValidateModeProperty;
        private static readonly DependencyProperty ValidValueProperty;

        /// <summary>
        /// Runs once for the type. It loads the Generic.xaml dictionary of the executing assembly
        /// for the message strings, points the default style key at this type so the theme style
        /// applies, and registers each dependency property with its default and change callback.
        /// </summary>
        static DaltelixTextBox()
        {
            ResourceDictionary = new ResourceDictionary
            {
                Source =
                    new Uri(string.Format("/{0};component/Themes/Generic.xaml",
                        Assembly.GetExecutingAssembly().GetName().Name),
                        UriKind.RelativeOrAbsolute)
            };
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DaltelixTextBox), new FrameworkPropertyMetadata(typeof(DaltelixTextBox)));

            ValidateModeProperty = DependencyProperty.Register
            (
                "ValidateMode",
                typeof(EValidateMode),
                typeof(DaltelixTextBox),
                new PropertyMetadata(EValidateMode.OnAnyChange)
            );

            ValidValueProperty = DependencyProperty.Register
            (
                "ValidValue",
                typeof(bool),
                typeof(DaltelixTextBox),
                new PropertyMetadata(true)
            );

            DataTypeProperty = DependencyProperty.Register
            (
                "DataType",
                typeof(EDataType),
                typeof(DaltelixTextBox),
                new PropertyMetadata(EDataType.DT_UNKNOWN, DataTypeChanged)
            );

            DataFormatProperty = DependencyProperty.Register
            (
                "DataFormat",
                typeof(EDataFormat),
                typeof(DaltelixTextBox),
                new PropertyMetadata(EDataFormat.DF_TEXT, DataFormatChanged)
            );

            DecimalPlacesProperty = DependencyProperty.Register
            (
                "DecimalPlaces",
                typeof(int),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0, DecimalPlacesChanged)
            );

            HexDigitsCountProperty = DependencyProperty.Register
            (
                "HexDigitsCount",
                typeof(int),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0, HexDigitsCountChanged)
            );

            UnitTextProperty = DependencyProperty.Register
            (
                "UnitText",
                typeof(string),
                typeof(DaltelixTextBox),
                new PropertyMetadata(string.Empty, UnitTextChanged)
            );

            IntValueProperty = DependencyProperty.Register
            (
                "IntValue",
                typeof(long),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0L, IntValueChanged)
            );

            IntValueMinProperty = DependencyProperty.Register
            (
                "IntValueMin",
                typeof(long),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0L, IntValueMinChanged)
            );

            IntValueMaxProperty = DependencyProperty.Register
            (
                "IntValueMax",
                typeof(long),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0L, IntValueMaxChanged)
            );

            IntValueExtendedRangeProperty = DependencyProperty.Register
            (
                "IntValueExtendedRange",
                typeof(ObservableCollection<long>),
                typeof(DaltelixTextBox),
                new PropertyMetadata(null, IntValueExtendedRangeChanged)
            );

            // NegativeInfinity as the default stands for "no value yet": both the double range
            // check and the double rounding check skip infinite and NaN values.
            DoubleValueProperty = DependencyProperty.Register
            (
                "DoubleValue",
                typeof(double),
                typeof(DaltelixTextBox),
                new PropertyMetadata(Double.NegativeInfinity, DoubleValueChanged)
            );

            DoubleValueMinProperty = DependencyProperty.Register
            (
                "DoubleValueMin",
                typeof(double),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0.0, DoubleValueMinChanged)
            );

            DoubleValueMaxProperty = DependencyProperty.Register
            (
                "DoubleValueMax",
                typeof(double),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0.0, DoubleValueMaxChanged)
            );

            RoundingIncrementProperty = DependencyProperty.Register
            (
                "RoundingIncrement",
                typeof(double),
                typeof(DaltelixTextBox),
                new PropertyMetadata(0.0, RoundingIncrementChanged)
            );

            MinMessageProperty = DependencyProperty.Register
            (
                "MinMessage",
                typeof(string),
                typeof(DaltelixTextBox),
                new PropertyMetadata(string.Empty, MinMessageChanged)
            );

            MaxMessageProperty = DependencyProperty.Register
            (
                "MaxMessage",
                typeof(string),
                typeof(DaltelixTextBox),
                new PropertyMetadata(string.Empty, MaxMessageChanged)
            );

            ShowToolTipIfMinEqualsMaxProperty = DependencyProperty.Register
            (
                "ShowToolTipIfMinEqualsMax",
                typeof(bool),
                typeof(DaltelixTextBox),
                new PropertyMetadata(false)
            );
        }

        /// <summary>
        /// When Min equals Max, this decides whether the failing check builds an "= value" text for
        /// the tooltip; the check itself fails either way when IntValue differs from the limit.
        /// </summary>
        private static readonly DependencyProperty ShowToolTipIfMinEqualsMaxProperty;

        public bool ShowToolTipIfMinEqualsMax
        {
            get { return (bool)GetValue(ShowToolTipIfMinEqualsMaxProperty); }
            set { SetValue(ShowToolTipIfMinEqualsMaxProperty, value); }
        }

        #endregion

        #region field

        /// <summary>
        /// Set by CheckSignChar when '-' or '+' is typed and consumed by the next update, which
        /// negates the value or removes its sign; each Update...Value method resets both flags at
        /// its end.
        /// </summary>
        bool _minusPressed;
        bool _plusPressed;
        /// <summary>
        /// Set when '!' is typed in hex mode; HandleBitwiseNot applies it once and clears it.
        /// </summary>
        bool _hexNot;
        /// <summary>
        /// While false, OnTextChanged does not parse and OnSelectionChanged does not clamp. It is
        /// cleared only around programmatic writes, so a text or caret change made by this class
        /// does not start a second update.
        /// </summary>
        bool _update = true;
        /// <summary>
        /// Caret and selection as they were at the last key-down. The hex path places the caret
        /// from them, and the character checks advance _caretIndex for an accepted character.
        /// </summary>
        int _caretIndex;
        int _selectionLength;
        /// <summary>
        /// Hex digit count at key-down, compared with the count after the update so the caret can
        /// be shifted when the field widens or narrows.
        /// </summary>
        int _oldHexDigits;
        /// <summary>
        /// Set on focus so that the first mouse-up afterwards selects all again.
        /// </summary>
        bool _gotFocus;
        uint _toolTipTimeout = DefaultToolTipTimeout;
        /// <summary>
        /// Last typed character, read by SetDoubleValueCaret to place the caret behind a freshly
        /// typed decimal point.
        /// </summary>
        string _lastChar;
        /// <summary>
        /// Last key pressed; Delete and Back suppress one caret correction in SetDoubleValueCaret.
        /// </summary>
        Key _lastKey;
        /// <summary>
        /// Timer that closes the range tooltip. It is created on first use, and its Elapsed event
        /// runs off the UI thread.
        /// </summary>
        System.Timers.Timer _timer;
        /// <summary>
        /// Single tooltip instance reused for every range message.
        /// </summary>
        ToolTip _toolTip;


        #endregion

        #region property

        /// <summary>
        /// Most getters are private: outside code can read only HexDigitsCount, ToolTipTimeout,
        /// ValidValue and ShowToolTipIfMinEqualsMax through the CLR properties.
        /// </summary>
        public EDataType DataType
        {
            private get { return (EDataType)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        public EDataFormat DataFormat
        {
            private get { return (EDataFormat)GetValue(DataFormatProperty); }
            set { SetValue(DataFormatProperty, value); }
        }

        public int DecimalPlaces
        {
            private get { return (int)GetValue(DecimalPlacesProperty); }
            set
            {
                // Negative values become 0 here; bindings and direct SetValue calls write the
                // dependency property without passing through this clamp.
                int decimalPlaces = (value >= 0) ? value : 0;
                SetValue(DecimalPlacesProperty, decimalPlaces);
            }
        }

        public int HexDigitsCount
        {
            get { return (int)GetValue(HexDigitsCountProperty); }
            set
            {
                // Negative counts become 0, and 0 means the width is derived from DataType or from
                // the current value in GetHexDigits.
                int hexDigitsCount = (value >= 0) ? value : 0;
                SetValue(HexDigitsCountProperty, hexDigitsCount);
            }
        }

        public double DoubleValue
        {
            private get { return (double)GetValue(DoubleValueProperty); }
            set { SetValue(DoubleValueProperty, value); }
        }

        public double DoubleValueMax
        {
            private get { return (double)GetValue(DoubleValueMaxProperty); }
            set { SetValue(DoubleValueMaxProperty, value); }
        }

        public double DoubleValueMin
        {
            private get { return (double)GetValue(DoubleValueMinProperty); }
            set { SetValue(DoubleValueMinProperty, value); }
        }

        public long IntValue
        {
            private get { return (long)GetValue(IntValueProperty); }
            set { SetValue(IntValueProperty, value); }
        }

        public long IntValueMax
        {
            private get { return (long)GetValue(IntValueMaxProperty); }
            set { SetValue(IntValueMaxProperty, value); }
        }

        public long IntValueMin
        {
            private get { return (long)GetValue(IntValueMinProperty); }
            set { SetValue(IntValueMinProperty, value); }
        }

        public ObservableCollection<long> IntValueExtendedRange
        {
            private get { return (ObservableCollection<long>)GetValue(IntValueExtendedRangeProperty); }
            set { SetValue(IntValueExtendedRangeProperty, value); }
        }

        public string MaxMessage
        {
            private get { return (string)GetValue(MaxMessageProperty); }
            set { SetValue(MaxMessageProperty, value); }
        }

        public string MinMessage
        {
            private get { return (string)GetValue(MinMessageProperty); }
            set { SetValue(MinMessageProperty, value); }
        }

        public double RoundingIncrement
        {
            private get { return (double)GetValue(RoundingIncrementProperty); }
            set
            {
                // Only the magnitude is kept, so -0.5 is stored as 0.5; a value of 0 disables the
                // rounding check.
                double roundingIncrement = Math.Abs(value);
                SetValue(RoundingIncrementProperty, roundingIncrement);
            }
        }

        /// <summary>
        /// Base tooltip lifetime in milliseconds; a new value reaches the timer the next time
        /// ShowRange sets its interval.
        /// </summary>
        public uint ToolTipTimeout
        {
            get { return _toolTipTimeout; }
            set { _toolTipTimeout = value; }
        }

        public string UnitText
        {
            private get { return (string)GetValue(UnitTextProperty); }

            set { SetValue(UnitTextProperty, value); }
        }

        public EValidateMode ValidateMode
        {
            private get { return (EValidateMode)GetValue(ValidateModeProperty); }
            set { SetValue(ValidateModeProperty, value); }
        }

        public bool ValidValue
        {
            get { return (bool)GetValue(ValidValueProperty); }
            // ValidValue starts as true and reflects the last validation; assigning it through
            // this setter throws, so only the validation methods change it, through SetValue.
            set { throw new Exception("An attempt to modify Read-Only property"); }
        }

        private string MessageEnterValueOrValue
        {
            get
            {
                // Format string from the theme dictionary, filled by ComposeRoundingText with the
                // lower and upper multiple; empty when the dictionary lacks the key.
                return (ResourceDictionary != null &&
                        ResourceDictionary.Contains(ResourceKeys.MessageEnterValueOrValueKey))
                    ? (string)ResourceDictionary[ResourceKeys.MessageEnterValueOrValueKey]
                    : string.Empty;
            }
        }

        private string MessageOnlyMultipleAreAllowed
        {
            get
            {
                // Format string from the theme dictionary, filled with the rounding increment
                // itself; empty when the key is missing.
                return (ResourceDictionary != null &&
                        ResourceDictionary.Contains(ResourceKeys.MessageOnlyMultipleAreAllowedKey))
                    ? (string)ResourceDictionary[ResourceKeys.MessageOnlyMultipleAreAllowedKey]
                    : string.Empty;
            }
        }

        #endregion

        #region event handling

        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Skipped while _update is false, so caret and selection writes made during an update
            // are not clamped again.
            if ((EDataFormat.DF_TEXT != DataFormat) && _update && !string.IsNullOrEmpty(this.UnitText))
            {
                // Keeps the caret and selection out of the " unit" suffix. Example: Text "12 mm"
                // with UnitText "mm" gives maxIndex 5 - 2 - 1 = 2, so a caret at 4 moves to 2, and
                // a selection from 1 with length 3 shrinks to length 1.
                var maxIndex = (Text.Length - UnitText.Length) - WhiteSpaceString.Length;
                if (this.CaretIndex > maxIndex)
                {
                    SetCaretIndex(maxIndex);
                    SetSelectionLength(0);
                }
                else if ((this.CaretIndex + this.SelectionLength) > maxIndex)
                {
                    SetSelectionLength(maxIndex - this.CaretIndex);
                }
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            // A rejected character is never inserted. CheckSignChar first turns '-' or '+' into a
            // sign change, and Handled stops the base TextBox from inserting the character;
            // accepted characters go on to OnTextChanged.
            if (false == CheckChar(e.Text))
            {
                CheckSignChar(e.Text);
                e.Handled = true;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The snapshot is taken before the base class acts on the key, so it holds the state
            // before the edit; CheckChar runs later for the same keystroke and works from it.
            _caretIndex = this.CaretIndex;
            _selectionLength = this.SelectionLength;
            _lastKey = e.Key;
            _oldHexDigits = GetHexDigits();

            // Delete and Back may move the caret across the decimal point first;
            // base.OnPreviewKeyDown and the deletion that follows then act at the moved position.
            if (Key.Delete == e.Key)
            {
                HandleDeleteKey(e);
            }
            else if (Key.Back == e.Key)
            {
                HandleBackKey(e);
            }

            
            base.OnPreviewKeyDown(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Text set from outside, including the raw text written by OnIntValueChanged or
            // OnDoubleValueChanged after an outside value change, arrives here with _update true
            // and is parsed, validated and reformatted. Writes made during an update pass straight
            // to the base class.
            if (_update)
            {
                UpdateValue(true);
            }
            base.OnTextChanged(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (EDataFormat.DF_TEXT != DataFormat)
            {
                // Numeric formats select the whole text on focus. The flag makes the first
                // mouse-up select again, so a click that brought focus still ends with everything
                // selected, while later clicks place the caret normally.
                _gotFocus = true;
                SelectAll();
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (_gotFocus)
            {
                SelectAll();
                _gotFocus = false;
            }
        }

        #endregion

        #region virtual method

        void OnDecimalPlacesChanged()
        {
            if (EDataFormat.DF_DOUBLE == DataFormat)
            {
                // In double format a change to 0 is replaced by 1. Setting 1 re-enters this
                // handler through the property callback, which runs UpdateValue with 1, and the
                // outer call then runs it once more.
                if (DecimalPlaces == 0)
                {
                    DecimalPlaces = 1;
                }
                UpdateValue(true);
            }
        }

        protected void OnHexDigitsCountChanged()
        {
            if (EDataFormat.DF_HEX == DataFormat)
            {
                // Reparses the current text with the new width, and RemoveHexPrefix keeps only the
                // rightmost digits. Example: narrowing from 4 to 2 digits turns "0x1234" into
                // "0x34".
                UpdateValue(true);
            }
        }

        void OnRoundingIncrementChanged()
        {
            // Only a positive increment triggers revalidation; setting 0 turns the check off but
            // leaves ValidValue and any open tooltip as they are until the next update.
            if (RoundingIncrement > 0)
            {
                var validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
        }

        void OnUnitTextChanged()
        {
            if (EDataFormat.DF_TEXT != DataFormat)
            {
                // UpdateUnit must run first: it rewrites Text with the new suffix, and
                // RemoveUnitText in UpdateValue strips only the current UnitText. Example: with
                // unit "mm" changed to "cm", "12 mm" is first shown as "12 cm" and parses to 12.
                // Parsing "12 mm" directly would keep " mm", fail, and yield 0.
                UpdateUnit();

                var validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
        }

        void OnIntValueChanged()
        {
            // Writes the bare number without unit or padding. When the value came from outside,
            // OnTextChanged then parses it and adds unit and validation. Inside UpdateIntValue or
            // UpdateHexValue, _update is false, so this text is skipped and replaced by the
            // composed text.
            if (EDataFormat.DF_INT == DataFormat)
            {
                // D1 gives at least one digit, so 0 appears as "0".
                string value = String.Format("{0:D1}", IntValue);
                Text = value;
            }
            else if (EDataFormat.DF_HEX == DataFormat)
            {
                // Plain hex without "0x" or padding; RemoveHexPrefix strips a prefix only when one
                // is present, so UpdateHexValue can parse this text.
                string value = String.Format("{0:X}", IntValue);
                Text = value;
            }
        }

        void OnIntValueMinChanged()
        {
            if ((EDataFormat.DF_INT == DataFormat) || (EDataFormat.DF_HEX == DataFormat))
            {
                // Limit changes reparse and redraw the current text. They revalidate only in
                // OnAnyChange mode; with OnValueChangeOnly, ValidValue keeps its last result.
                var tempValidate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(tempValidate);
            }
        }

        void OnIntValueMaxChanged()
        {
            if ((EDataFormat.DF_INT == DataFormat) || (EDataFormat.DF_HEX == DataFormat))
            {
                var validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
        }

        void OnIntValueExtendedRangeChanged()
        {
            if ((EDataFormat.DF_INT == DataFormat) || (EDataFormat.DF_HEX == DataFormat))
            {
                // A new extended list revalidates whatever the ValidateMode, because a value in
                // the list overrides the min/max and rounding checks.
                UpdateValue(true);
            }
        }

        void OnDoubleValueChanged()
        {
            if (EDataFormat.DF_DOUBLE == DataFormat)
            {
                // F20 writes twenty decimals, and UpdateDoubleValue then truncates them to
                // DecimalPlaces in HandleDecimalPlaces. Example: 1.5 with DecimalPlaces 2 goes
                // from "1.50000000000000000000" to "1.50".
                String value = String.Format("{0:F20}", DoubleValue);
                Text = value;
            }
        }

        void OnDoubleValueMinChanged()
        {
            if (EDataFormat.DF_DOUBLE == DataFormat)
            {
                var validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
        }

        void OnDoubleValueMaxChanged()
        {
            if (EDataFormat.DF_DOUBLE == DataFormat)
            {
                var validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
        }

        void OnMinMessageChanged()
        {
        }

        void OnMaxMessageChanged()
        {
        }

        #endregion

        #region property changed

        static void DataTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnDataTypeChanged();
        }

        static void DataFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnDataFormatChanged();
        }

        static void DecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnDecimalPlacesChanged();
        }

        static void HexDigitsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnHexDigitsCountChanged();
        }

        static void RoundingIncrementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnRoundingIncrementChanged();
        }

        static void IntValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            if (txtBox != null)
            {
                txtBox.OnIntValueChanged();
            }
        }

        static void IntValueMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            if (txtBox != null)
            {
                if ((Convert.ToInt64(e.NewValue) != txtBox.IntValueMin) || (EValidateMode.OnAnyChange == txtBox.ValidateMode))
                {
                    txtBox.OnIntValueMinChanged();
                }
            }
        }

        static void IntValueMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            if (txtBox != null)
            {
                if ((Convert.ToInt64(e.NewValue) != txtBox.IntValueMax) || (EValidateMode.OnAnyChange == txtBox.ValidateMode))
                {
                    txtBox.OnIntValueMaxChanged();
                }
            }
        }

        static void IntValueExtendedRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            // A null collection is ignored, leaving the last validation in place. Only assigning a
            // new collection reaches this callback; adding or removing items in the current one
            // does not, because no CollectionChanged handler is attached.
            if (txtBox != null && e.NewValue != null)
            {
                txtBox.OnIntValueExtendedRangeChanged();
            }
        }

        static void DoubleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            if (txtBox != null)
            {
                txtBox.OnDoubleValueChanged();
            }
        }

        static void DoubleValueMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            if (txtBox != null)
            {
                if ((Math.Abs(txtBox.DoubleValueMin - Convert.ToDouble(e.NewValue)) > Double.Epsilon) || (EValidateMode.OnAnyChange == txtBox.ValidateMode))
                {
                    txtBox.OnDoubleValueMinChanged();
                }
            }
        }

        static void DoubleValueMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as DaltelixTextBox;
            if (txtBox != null)
            {
                if ((Math.Abs(txtBox.DoubleValueMax - Convert.ToDouble(e.NewValue)) > Double.Epsilon) || (EValidateMode.OnAnyChange == txtBox.ValidateMode))
                {
                    txtBox.OnDoubleValueMaxChanged();
                }
            }
        }

        static void MinMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnMinMessageChanged();
        }

        static void MaxMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnMaxMessageChanged();
        }

        static void UnitTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DaltelixTextBox)d).OnUnitTextChanged();
        }

        void OnDataTypeChanged()
        {
            // Reparses only while Text is exactly the string "Text"; for any other text, a
            // DataType change takes effect at the next update.
            if (0 == string.Compare(this.Text, "Text", StringComparison.Ordinal))
            {
                var validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
        }

        void OnDataFormatChanged()
        {
            // Plain text aligns left, and each numeric format aligns right.
            TextAlignment = (EDataFormat.DF_TEXT == DataFormat) ? TextAlignment.Left : TextAlignment.Right;

            if (0 == string.Compare(this.Text, "Text", StringComparison.Ordinal))
            {
                bool validate = (ValidateMode == EValidateMode.OnAnyChange);
                UpdateValue(validate);
            }
            else
            {
                // For any other text, the stored IntValue is redrawn in the new format.
                // ChangeDataFormat handles only DF_INT and DF_HEX, so with DF_DOUBLE or DF_TEXT
                // the text stays as it is until the next edit.
                ChangeDataFormat();
            }
        }

        #endregion

        #region value handling

        #region update, change, show, check

        void UpdateValue(bool validateValue)
        {
            // DF_TEXT falls to the default case and is never parsed.
            switch (DataFormat)
            {
                default:
                    break;
                case EDataFormat.DF_INT:
                    UpdateIntValue(validateValue);
                    break;
                case EDataFormat.DF_DOUBLE:
                    UpdateDoubleValue(validateValue);
                    break;
                case EDataFormat.DF_HEX:
                    UpdateHexValue(validateValue);
                    break;
            }
        }

        void ChangeDataFormat()
        {
            switch (DataFormat)
            {
                default:
                    break;
                case EDataFormat.DF_INT:
                    ShowAsIntValue();
                    break;
                case EDataFormat.DF_HEX:
                    ShowAsHexValue();
                    break;
            }
        }

        void UpdateUnit()
        {
            // Only redraws the stored value with the new unit; it neither parses nor validates.
            switch (DataFormat)
            {
                default:
                    break;
                case EDataFormat.DF_INT:
                    UpdateIntUnit();
                    break;
                case EDataFormat.DF_DOUBLE:
                    UpdateDoubleUnit();
                    break;
                case EDataFormat.DF_HEX:
                    UpdateHexUnit();
                    break;
            }
        }

        bool CheckChar(string testChar)
        {
            bool checkOk = false;
            // _lastChar records every typed string, accepted or not; DF_TEXT accepts everything.
            _lastChar = testChar;
            switch (DataFormat)
            {
                case EDataFormat.DF_INT:
                    checkOk = CheckIntChar(testChar);
                    break;
                case EDataFormat.DF_HEX:
                    checkOk = CheckHexChar(testChar);
                    break;
                case EDataFormat.DF_DOUBLE:
                    checkOk = CheckDoubleChar(testChar);
                    break;
                case EDataFormat.DF_TEXT:
                    checkOk = true;
                    break;
            }
            return checkOk;
        }

        bool CheckIntChar(string testChar)
        {
            bool checkOk = false;
            var numbers = "0123456789";
            // Digits pass. '-' and '+' are rejected here and handled as sign keys by
            // CheckSignChar. Advancing _caretIndex keeps the key-down snapshot in step with the
            // inserted digit.
            if (numbers.IndexOf(testChar, StringComparison.Ordinal) >= 0)
            {
                _caretIndex++;
                checkOk = true;
            }
            return checkOk;
        }

        bool CheckHexChar(string testChar)
        {
            // Backspace text passes. '!' triggers an immediate bitwise-not update and is then
            // rejected, so it never appears in the text.
            bool checkOk = (testChar == "\b");
            if (testChar == "!")
            {
                _hexNot = true;
                UpdateHexValue(true);
            }

            var hexNumbers = "0123456789ABCDEFabcdef";
            // Hex digits (either case) pass only when caret plus selection length reaches past
            // index 1, that is, behind the "0x" prefix. Example: caret 2 accepts, while caret 1
            // with no selection refuses.
            if ((hexNumbers.IndexOf(testChar, StringComparison.Ordinal) >= 0) && (_caretIndex + _selectionLength > 1))
            {
                checkOk = true;
            }
            return checkOk;
        }

        bool CheckDoubleChar(string testChar)
        {
            bool checkOk = false;
            var doubleNumbers = "0123456789.";
            if (doubleNumbers.IndexOf(testChar, StringComparison.Ordinal) >= 0)
            {
                // Digits and '.' pass only while the key-down caret lies within the value
                // formatted to DecimalPlaces. Example: DoubleValue 12.5 with DecimalPlaces 2
                // formats to "12.50", so carets 0 to 5 accept input and a caret inside " mm" does
                // not.
                var doubleValue = String.Format(String.Format("{{0:F{0}}}", DecimalPlaces), DoubleValue);
                if (_caretIndex <= doubleValue.Length)
                {
                    _caretIndex++;
                    checkOk = true;
                }
            }
            return checkOk;
        }

        void CheckSignChar(string testChar)
        {
            // Any other rejected character leaves both flags false and changes nothing. A sign key
            // reparses the current text at once with its flag set, so the value changes sign
            // without the character being inserted.
            if (MinusString == testChar)
            {
                _minusPressed = true;
            }
            else if (PlusString == testChar)
            {
                _plusPressed = true;
            }
            if (_minusPressed || _plusPressed)
            {
                UpdateValue(true);
            }
        }

        #endregion

        #region update, change, compose value, caret position

        void UpdateIntValue(bool validateValue)
        {
            // remove unit
            string text = RemoveUnitText(this.Text);

            // save caret and selection
            int caretIndex = this.CaretIndex;
            int selectionLength = this.SelectionLength;

            // handle minus
            bool minus = text.StartsWith(MinusString);
            // Example: "12" with '-' pressed gives "-12", and "-12" with '+' pressed gives "12". A
            // lone "-" fails to parse, becomes 0, and is shown as "-0".
            text = HandleMinus(text, minus);

            // parse to int
            long.TryParse(text, out var intValue);

            // update value
            _update = false;
            // A failed parse, such as on empty text or a number beyond the long range, leaves
            // intValue at 0. The property is written only when it differs, and _update is false
            // meanwhile, so the Text write in OnIntValueChanged is not parsed again.
            if (IntValue != intValue)
            {
                this.IntValue = intValue;
            }
            _update = true;

            // Validation runs on the stored IntValue, and the text is then recomposed from it
            // rather than from the typed string, which drops leading zeros ("007" becomes "7") and
            // adds the unit back.
            if (validateValue)
            {
                ValidateInt();
            }

            // compose value text
            text = ComposeIntValueText(IntValue, minus);

            // show
            ShowText(text);

            // correct caret position and selection
            SetIntValueCaret(caretIndex, selectionLength, minus);

            // reset minus and plus
            _minusPressed = _plusPressed = false;
        }

        /// <summary>
        /// Redraws IntValue as decimal text without parsing the current text or validating;
        /// ChangeDataFormat uses it when the format switches to DF_INT.
        /// </summary>
        void ShowAsIntValue()
        {
            // save caret and selection
            int caretIndex = this.CaretIndex;
            int selectionLength = this.SelectionLength;

            // compose value
            string text = this.ComposeIntValueText(IntValue, false);

            // show
            ShowText(text);

            // correct caret position and selection
            this.SetIntValueCaret(caretIndex, selectionLength, false);

            // reset minus and plus
            _minusPressed = _plusPressed = false;
        }

        /// <summary>
        /// Keeps the leading '-' of the current text, so a shown "-0" survives a unit change.
        /// </summary>
        void UpdateIntUnit()
        {
            // minus
            bool minus = this.Text.StartsWith(MinusString);

            // compose value text
            string text = ComposeIntValueText(IntValue, minus);

            // show
            ShowText(text);
        }

        /// <summary>
        /// A non-empty message is appended after a blank line and reported through remarkAdded,
        /// which later lengthens the tooltip timeout; an empty or null message returns the range
        /// text unchanged.
        /// </summary>
        string AddRemark(string rangeString, string message, out bool remarkAdded)
        {
            string remarkRangeString = rangeString;

            if (!string.IsNullOrEmpty(message))
            {
                remarkRangeString += "\n";
                remarkRangeString += "\n";
                remarkRangeString += message;

                remarkAdded = true;
            }
            else
            {
                remarkAdded = false;
            }
            return remarkRangeString;
        }

        void SetIntValueCaret(int caretIndex, int selectionLength, bool minus)
        {
            // caret index and selection were saved before parsing
            if ((selectionLength > 0) && (caretIndex == 0) && minus)
            {
                // A selection that started at 0 and covered the old '-' is shortened by one.
                selectionLength--;
            }

            // correct caret position
            if ((_minusPressed && (false == minus)) || ((caretIndex == 0) && (_minusPressed || minus) && (false == _plusPressed)))
            {
                // The caret moves right by one when a '-' was just added, or when it sat at 0 in
                // front of a sign, so it stays behind the sign. It moves left by one when '+'
                // removed the leading '-'.
                caretIndex++;
            }
            else if ((_plusPressed && minus) && (caretIndex > 0))
            {
                caretIndex--;
            }

            // special corrections
            if (IntValue == 0)
            {
                // For 0 the caret goes behind the zero and the selection is dropped: "0 mm" gives
                // caret 1 and "-0" gives caret 2.
                caretIndex = (Text.IndexOf(ZeroString, StringComparison.Ordinal) + 1);
                selectionLength = 0;
            }

            // restore corrected caret position and selection
            SetCaretIndex(caretIndex);
            SetSelectionLength(selectionLength);
        }

        string ComposeIntValueText(long value, bool minus)
        {
            string text = String.Format("{0:D}", value);

            // handle minus
            if (value == 0)
            {
                // A long zero carries no sign, so a '-' from the text or the keyboard is put back
                // here; a non-zero negative value already formats with its sign.
                if (minus || _minusPressed)
                {
                    text = text.Insert(0, MinusString);
                }
            }

            // add unit text
            if (!string.IsNullOrEmpty(UnitText))
            {
                text = text + WhiteSpaceString + UnitText;
            }

            return text;
        }

        string RemoveUnitText(string text)
        {
            if (!string.IsNullOrEmpty(UnitText))
            {
                // Only the unit behind the number, with the space put before it, is removed, so
                // hex digits equal to the unit stay in place.
                if (text.EndsWith(WhiteSpaceString + UnitText, StringComparison.Ordinal))
                {
                    text = text.Substring(0, text.Length - UnitText.Length - 1);
                }
                // The trim runs only when a unit is set; text without the expected suffix is
                // trimmed but otherwise left whole.
                text = text.Trim();
            }
            return text;
        }

        string HandleMinus(string text, bool minus)
        {
            // Every '-' is removed first, wherever it sits, so at most one leading sign reaches
            // the parser.
            text = text.Replace(MinusString, string.Empty);
            if ((_minusPressed || minus) && (false == _plusPressed))
            {
                text = text.Insert(0, MinusString);
            }
            return text;
        }

        void ShowText(string text)
        {
            // Text written here is not parsed by OnTextChanged. SetSelectionLength and
            // SetCaretIndex use the same pattern so that OnSelectionChanged does not clamp in the
            // middle of an update.
            _update = false;
            Text = text;
            _update = true;
        }

        void SetSelectionLength(int selectionLength)
        {
            _update = false;
            SelectionLength = selectionLength;
            _update = true;
        }

        void SetCaretIndex(int caretIndex)
        {
            _update = false;
            CaretIndex = caretIndex;
            _update = true;
        }

        void UpdateDoubleValue(bool validateValue)
        {
            // remove unit
            string text = RemoveUnitText(this.Text);

            // save caret and selection
            int caretIndex = this.CaretIndex;
            int selectionLength = this.SelectionLength;

            // handle minus
            bool minus = text.StartsWith(MinusString);
            // Sign handling, merging of a second decimal point, and truncation run in this order
            // on the text without its unit, using the caret as it is after the edit.
            text = HandleMinus(text, minus);

            // handle point
            text = HandleDecimalPoint(text, caretIndex);

            // handle decimal places
            text = HandleDecimalPlaces(text);

            // parse to double
            if (double.TryParse(text, out var doubleValue))
            {
                // Unlike the integer path, a failed parse of empty text, "-" or "." keeps the
                // previous DoubleValue. The text is rebuilt from that value, so clearing the field
                // shows the old number again.
                _update = false;
                if (DoubleValue != doubleValue)
                {
                    this.DoubleValue = doubleValue;
                }
                _update = true;
            }

            // validate
            if (validateValue)
            {
                // Validation uses the stored value; the composed text then rounds it to
                // DecimalPlaces through the F format.
                ValidateDouble();
            }

            // compose value text
            text = ComposeDoubleValueText(DoubleValue, (_minusPressed || minus));

            // show
            ShowText(text);

            // correct caret position and selection
            SetDoubleValueCaret(caretIndex, selectionLength, minus);

            // reset minus and plus
            _minusPressed = _plusPressed = false;
        }

        /// <summary>
        /// Redraws the stored double with the new unit, keeping a '-' in front of a zero value.
        /// </summary>
        void UpdateDoubleUnit()
        {
            // text
            string text = Text;

            // minus
            bool minus = (text.StartsWith(MinusString));

            // compose value text
            text = ComposeDoubleValueText(DoubleValue, (_minusPressed || minus));

            // show 
            ShowText(text);
        }

        /// <summary>
        /// Applies the same sign-based caret shifts as SetIntValueCaret, plus decimal-point rules.
        /// indexOfDecimalPoint comes from the recomposed text, because ShowText has already run.
        /// </summary>
        void SetDoubleValueCaret(int caretIndex, int selectionLength, bool minus)
        {
            // get index of decimal point
            int indexOfDecimalPoint = Text.IndexOf(PeriodString, StringComparison.Ordinal);

            // caret index and selection were saved before parsing

            if ((selectionLength > 0) && (caretIndex == 0) && minus)
            {
                selectionLength--;
            }

            // correct caret position
            if ((_minusPressed && (false == minus)) || ((caretIndex == 0) && (_minusPressed || minus) && (false == _plusPressed)))
            {
                caretIndex++;
            }
            else if ((_plusPressed && minus) && (caretIndex > 0))
            {
                caretIndex--;
            }

            // special corrections
            if ((DoubleValue.CompareTo(0.0) == 0) && (caretIndex < indexOfDecimalPoint))
            {
                // For a zero value with the caret left of the point, the caret goes behind the
                // first '0': "0.00" gives 1, and "-0.00" gives 2.
                caretIndex = (Text.IndexOf(ZeroString, StringComparison.Ordinal) + 1);
                selectionLength = 0;
            }

            if (PeriodString == _lastChar)
            {
                // After typing '.', the caret lands right behind the point. Example: "12.50" with
                // '.' typed at index 1 becomes "1.25" with the caret at 2.
                caretIndex = indexOfDecimalPoint + 1;
            }
            else if ((caretIndex == indexOfDecimalPoint + 1) && (Key.Delete != _lastKey) && (Key.Back != _lastKey) && (false == _minusPressed) && (false == _plusPressed))
            {
                // Otherwise, a caret that ended right behind the point moves in front of it,
                // except after Delete, Back or a sign key.
                caretIndex--;
            }

            // restore corrected caret position and selection
            if (caretIndex > 0)
            {
                // Caret 0 is not written back, so the caret stays where the text change left it.
                SetCaretIndex(caretIndex);
            }

            SetSelectionLength(selectionLength);

        }

        #endregion

        #region validation

        void ValidateInt()
        {
            var rangeString = string.Empty;
            bool remarkAdded = false;
            // A value listed in IntValueExtendedRange is valid whatever the limits and rounding
            // increment say. Otherwise min/max is checked before rounding, and the first failing
            // check supplies the tooltip text.
            if (ValidateIntValueExtendedRange())
            {
                SetValue(ValidValueProperty, true);
                RemoveRange();
            }
            else if (ValidateIntMinMaxRange(ref rangeString, ref remarkAdded))
            {
                if (ValidateIntRoundingRange(ref rangeString, ref remarkAdded))
                {
                    SetValue(ValidValueProperty, true);
                    RemoveRange();
                }
                else
                {
                    SetValue(ValidValueProperty, false);
                    ShowRange(rangeString, remarkAdded);
                }
            }
            else
            {
                SetValue(ValidValueProperty, false);
                ShowRange(rangeString, remarkAdded);
            }
        }

        bool ValidateIntMinMaxRange(ref string rangeString, ref bool remarkAdded)
        {
            var valid = true;
            if (IntValueMin == IntValueMax)
            {
                if (ShowToolTipIfMinEqualsMax)
                {
                    rangeString = "= ";
                    if (DataFormat == EDataFormat.DF_INT)
                    {
                        rangeString += ComposeIntValueText(IntValueMin, false);
                    }
                    else
                    {
                        rangeString += ComposeHexValueText(IntValueMin);
                    }
                    rangeString = AddRemark(rangeString, MinMessage, out remarkAdded);
                }
                // Equal limits mean the value must match them exactly; with the default Min = Max
                // = 0, only 0 passes.
                valid = (IntValue == IntValueMin);
            }

            if (IntValueMin != IntValueMax)
            {
                // Example: Min 10, Max 20 and IntValue 5 in DF_INT give ">= 10" plus the unit and
                // any MinMessage after a blank line; IntValue 25 gives "<= 20" with MaxMessage. In
                // DF_HEX the limit is written in hex at the width GetHexDigits currently returns.
                if ((IntValueMin > IntValue) || (IntValueMax < IntValue))
                {
                    if (IntValueMin > IntValue)
                    {
                        rangeString = ">= ";
                        if (DataFormat == EDataFormat.DF_INT)
                        {
                            rangeString += ComposeIntValueText(IntValueMin, false);
                        }
                        else
                        {
                            rangeString += ComposeHexValueText(IntValueMin);
                        }
                        rangeString = AddRemark(rangeString, MinMessage, out remarkAdded);
                    }
                    else
                    {
                        rangeString = "<= ";
                        if (DataFormat == EDataFormat.DF_INT)
                        {
                            rangeString += ComposeIntValueText(IntValueMax, false);
                        }
                        else
                        {
                            rangeString += ComposeHexValueText(IntValueMax);
                        }
                        rangeString = AddRemark(rangeString, MaxMessage, out remarkAdded);
                    }
                    valid = false;
                }
            }
            return valid;
        }

        bool ValidateIntValueExtendedRange()
        {
            // A null list holds no extra values, so the result is false and the normal checks
            // decide.
            var valid = false;
            if (IntValueExtendedRange != null)
            {
                valid = IntValueExtendedRange.Contains(IntValue);
            }
            return valid;
        }

        bool ValidateIntRoundingRange(ref string rangeString, ref bool remarkAdded)
        {
            var valid = true;
            if (RoundingIncrement > 0)
            {
                // The integer is divided as a double, and any fractional quotient fails. Example:
                // IntValue 7 with increment 5 gives 1.4, and ComposeRoundingText(1) names 5 and 10
                // as the neighbouring multiples.
                double multiplikator = (IntValue / RoundingIncrement);
                if ((Math.Abs(multiplikator % 1) > 0))
                {
                    rangeString = ComposeRoundingText((int)multiplikator);
                    remarkAdded = false;
                    valid = false;
                }
            }
            return valid;
        }

        void ValidateDouble()
        {
            string rangeString = string.Empty;
            bool remarkAdded = false;

            // Same order as ValidateInt but without an extended list: min/max first, then
            // rounding.
            if (ValidateDoubleMinMaxRange(ref rangeString, ref remarkAdded))
            {
                if (ValidateDoubleRoundingRange(ref rangeString, ref remarkAdded))
                {
                    SetValue(ValidValueProperty, true);
                    RemoveRange();
                }
                else
                {
                    SetValue(ValidValueProperty, false);
                    ShowRange(rangeString, remarkAdded);
                }
            }
            else
            {
                SetValue(ValidValueProperty, false);
                ShowRange(rangeString, remarkAdded);
            }
        }

        bool ValidateDoubleMinMaxRange(ref string rangeString, ref bool remarkAdded)
        {
            var valid = true;

            // The range check runs only when Min and Max differ by more than one step of the shown
            // precision, 1 / 10^DecimalPlaces.
            // Example: DecimalPlaces 2 gives a threshold of 0.01, so the default Min = Max = 0
            // turns the check off. With DecimalPlaces 0 the threshold is 1. Infinite or NaN values,
            // including the initial NegativeInfinity, are never range checked.
            if (!double.IsInfinity(DoubleValue) && !double.IsNaN(DoubleValue) && (Math.Abs(DoubleValueMin - DoubleValueMax) > (1 / Math.Pow(10, DecimalPlaces))))
            {
                // Example: Min 0.5, Max 2.0 and DoubleValue 3.0 with DecimalPlaces 1 pass the 0.1
                // threshold test and fail here with "<= 2.0", followed by the unit and MaxMessage.
                if ((DoubleValueMin > DoubleValue) || (DoubleValueMax < DoubleValue))
                {
                    if (DoubleValueMin > DoubleValue)
                    {
                        rangeString = ">= ";
                        rangeString += ComposeDoubleValueText(DoubleValueMin, false);
                        rangeString = AddRemark(rangeString, MinMessage, out remarkAdded);
                    }
                    else
                    {
                        rangeString = "<= ";
                        rangeString += ComposeDoubleValueText(DoubleValueMax, false);
                        rangeString = AddRemark(rangeString, MaxMessage, out remarkAdded);
                    }
                    valid = false;
                }
            }

            return valid;
        }

        bool ValidateDoubleRoundingRange(ref string rangeString, ref bool remarkAdded)
        {
            var valid = true;
            if (!double.IsInfinity(DoubleValue) && !double.IsNaN(DoubleValue) && (RoundingIncrement > 0))
            {
                // Both numbers are scaled by 10^DecimalPlaces and rounded to whole numbers before
                // dividing, so binary fractions do not spoil the check. Example with 2 places: 0.3
                // with increment 0.1 gives 30 / 10 = 3 and is valid, although 0.3 / 0.1 in doubles
                // is slightly below 3; 0.35 gives 3.5, and the tooltip offers 0.30 and 0.40.
                double tempDoubleValue = Math.Round(DoubleValue * Math.Pow(10, DecimalPlaces));
                double roundingIncrement = Math.Round(RoundingIncrement * Math.Pow(10, DecimalPlaces));

                double multiplikator = tempDoubleValue / roundingIncrement;

                if (Math.Abs(multiplikator % 1) > 0)
                {
                    rangeString = ComposeRoundingText((int)multiplikator);
                    remarkAdded = false;
                    valid = false;
                }
            }
            return valid;
        }

        string ComposeRoundingText(int numberOfIncrements)
        {
            // All three numbers use DecimalPlaces, also for integers, where the default 0 gives
            // whole numbers, and each gets the unit. numberOfIncrements is the truncated quotient,
            // so for a positive value, min and max are the multiples on either side.
            string formatValue = String.Format("{{0:F{0}}}", DecimalPlaces);

            string value = AddUnitText(String.Format(formatValue, RoundingIncrement));

            string minValue = AddUnitText(String.Format(formatValue, (numberOfIncrements * RoundingIncrement)));
            string maxValue = AddUnitText(String.Format(formatValue, ((numberOfIncrements + 1) * RoundingIncrement)));

            // The two resource strings are joined by a line break; a missing key gives an empty
            // format, so only the line break remains of it.
            return String.Format(MessageEnterValueOrValue, minValue, maxValue) + Environment.NewLine + String.Format(MessageOnlyMultipleAreAllowed, value);
        }

        string AddUnitText(string value)
        {
            string text = value;
            if (!string.IsNullOrEmpty(UnitText))
            {
                text = text + WhiteSpaceString + UnitText;
            }
            return text;
        }


        string ComposeDoubleValueText(double value, bool minus)
        {
            // The F format rounds to DecimalPlaces, while HandleDecimalPlaces truncates typed
            // input: a typed "1.239" with 2 places is cut to "1.23" before parsing.
            string text = string.Format(String.Format("{{0:F{0}}}", DecimalPlaces), value);

            // CompareTo treats zero of either sign as equal to 0.0; in that case a '-' is inserted
            // in front when the text was negative or '-' was pressed.
            if (value.CompareTo(0.0) == 0)
            {
                if (minus || _minusPressed)
                {
                    text = text.Insert(0, MinusString);
                }
            }
            if (!string.IsNullOrEmpty(UnitText))
            {
                text = text + WhiteSpaceString + UnitText;
            }

            return text;
        }

        string HandleDecimalPoint(string text, int caretIndex)
        {
            var indexOfFirstDecimalPoint = text.IndexOf(PeriodString, StringComparison.Ordinal);
            var indexOfReadOnlyDecimalPoint = text.IndexOf(PeriodString, indexOfFirstDecimalPoint + 1, StringComparison.Ordinal);

            // Runs only when the text holds two points, as after typing '.' into a value that
            // already shows one. Every point is removed, the caret index is lowered by one for
            // each removed point left of it, and one point is put back there. Example: "1.2.50"
            // with caret 2 becomes "1250", then "1.250", which HandleDecimalPlaces cuts to "1.25".
            if ((-1 != indexOfFirstDecimalPoint) && (-1 != indexOfReadOnlyDecimalPoint))
            {
                var tempCaretIndex = caretIndex;

                text = text.Replace(PeriodString, string.Empty);

                if (tempCaretIndex > indexOfReadOnlyDecimalPoint)
                {
                    tempCaretIndex--;
                }

                tempCaretIndex--;
                text = text.Insert(tempCaretIndex, PeriodString);
            }

            return text;
        }

        string HandleDecimalPlaces(string text)
        {
            if (-1 < text.IndexOf(PeriodString, StringComparison.Ordinal))
            {
                // Keeps the point plus DecimalPlaces digits and cuts the rest without rounding;
                // text without a point is left untouched. Example: "3.14159" with 2 places has the
                // point at 1, so length 1 + 1 + 2 = 4 gives "3.14".
                int newLength = (text.IndexOf(PeriodString, StringComparison.Ordinal) + 1) + DecimalPlaces;
                if (newLength < text.Length)
                {
                    text = text.Substring(0, newLength);
                }
            }
            return text;
        }

        #endregion

        #region hex

        /// <summary>
        /// Redraws IntValue as hex without reparsing or validating; ChangeDataFormat uses it when
        /// the format switches to DF_HEX.
        /// </summary>
        void ShowAsHexValue()
        {
            // compose text 
            string text = ComposeHexValueText(IntValue);

            // show
            ShowText(text);
        }

        long HandleMinusOrPlusPressed(long value)
        {
            long hexValue = value;
            // Negates only to change the sign: '-' on a non-negative value or '+' on a negative
            // one, after narrowing the long to the signed width. Example: DT_INT8 "0xF6" parses to
            // -10, and '+' gives 10, shown as "0x0A". Unsigned types and DT_UNKNOWN stay
            // unchanged.
            if (_minusPressed && (value >= 0) || _plusPressed && (value < 0))
            {
                switch (DataType)
                {
                    case EDataType.DT_INT8:
                        SByte value8 = (SByte)value;
                        hexValue = -1 * value8;
                        break;
                    case EDataType.DT_INT16:
                        Int16 value16 = (Int16)value;
                        hexValue = -1 * value16;
                        break;
                    case EDataType.DT_INT32:
                        Int32 value32 = (Int32)value;
                        hexValue = -1 * value32;
                        break;
                    case EDataType.DT_INT64:
                        Int64 value64 = value;
                        hexValue = -1 * value64;
                        break;
                    default:
                        hexValue = value;
                        break;
                }
            }
            return hexValue;
        }

        long HandleBitwiseNot(long value)
        {
            long hexValue = value;
            // Inverts the bits within the width of DataType and clears _hexNot, so one '!' inverts
            // once. Example: DT_UINT16 0x000F becomes 0xFFF0 (65520), and DT_INT8 0x0F becomes
            // -16, shown as "0xF0".
            if (_hexNot)
            {
                switch (DataType)
                {
                    case EDataType.DT_INT8:
                        hexValue = ~(SByte)value;
                        break;
                    case EDataType.DT_UINT8:
                        hexValue = ~(Byte)value;
                        break;
                    case EDataType.DT_INT16:
                        hexValue = ~(Int16)value;
                        break;
                    case EDataType.DT_UINT16:
                        hexValue = (UInt16)~(UInt16)value;
                        break;
                    case EDataType.DT_INT32:
                        hexValue = ~(Int32)value;
                        break;
                    case EDataType.DT_UINT32:
                        hexValue = ~(UInt32)value;
                        break;
                    case EDataType.DT_INT64:
                        hexValue = ~value;
                        break;
                    case EDataType.DT_UINT64:
                        hexValue = (Int64)~(UInt64)value;
                        break;
                    default:
                        hexValue = ~value;
                        break;
                }
                _hexNot = false;
            }
            return hexValue;
        }

        void UpdateHexValue(bool validateValue)
        {
            // remove unit
            string text = RemoveUnitText(this.Text);

            // parse to long
            var intValue = ConvertHexValueTextToLong(text);

            // minus or plus pressed
            intValue = HandleMinusOrPlusPressed(intValue);

            // bitwise not pressed
            intValue = HandleBitwiseNot(intValue);

            // update value
            _update = false;
            // Runs parse, sign change and bitwise not in that order, then writes the property
            // unconditionally; _update is false so the plain hex Text set by OnIntValueChanged is
            // not parsed. The caret is then placed from the key-down snapshot, not the live caret.
            IntValue = intValue;
            _update = true;

            // validate
            if (0 != text.Length)
            {
                // Empty text, as after deleting everything, skips validation; the field is still
                // redrawn with value 0.
                if (validateValue)
                {
                    ValidateInt();
                }
            }

            // compose text 
            text = ComposeHexValueText(IntValue);

            // show
            ShowText(text);

            // correct caret position and selection
            SetHexValueCaret(_caretIndex, _selectionLength);

            // reset minus and plus
            _minusPressed = _plusPressed = false;
        }

        long ConvertHexValueTextToLong(string text)
        {
            long value;
            try
            {
                string workingText = RemoveHexPrefix(text);

                // Parses at the width of DataType, so signed types read two's complement: "FFFE"
                // gives -2 for DT_INT16 and 65534 for DT_UINT16. A failed TryParse, for instance
                // on empty text, leaves 0.
                switch (DataType)
                {
                    case EDataType.DT_INT8:
                        sbyte.TryParse(workingText, NumberStyles.HexNumber, null, out var sbyteValue);
                        value = sbyteValue;
                        break;
                    
                    case EDataType.DT_UINT8:
                        byte.TryParse(workingText, NumberStyles.HexNumber, null, out var byteValue);
                        value = byteValue;
                        break;
                    
                    case EDataType.DT_INT16:
                        short.TryParse(workingText, NumberStyles.HexNumber, null, out var shortValue);
                        value = shortValue;
                        break;
                    
                    case EDataType.DT_UINT16:
                        ushort.TryParse(workingText, NumberStyles.HexNumber, null, out var ushortValue);
                        value = ushortValue;
                        break;
                    
                    case EDataType.DT_INT32:
                        int.TryParse(workingText, NumberStyles.HexNumber, null, out var intValue);
                        value = intValue;
                        break;
                    
                    case EDataType.DT_UINT32:
                        uint.TryParse(workingText, NumberStyles.HexNumber, null, out var uintValue);
                        value = uintValue;
                        break;
                    
                    case EDataType.DT_INT64:
                        long.TryParse(workingText, NumberStyles.HexNumber, null, out var longValue);
                        value = longValue;
                        break;
                    
                    // Values above long.MaxValue wrap to negative when cast: "FFFFFFFFFFFFFFFF"
                    // becomes -1.
                    case EDataType.DT_UINT64:
                        ulong.TryParse(workingText, NumberStyles.HexNumber, null, out var ulongValue);
                        
                        // value is a cast to an long because DependencyProperty IntValue has type long
                        value = (long)ulongValue;
                        break;
                    
                    default:
                        long.TryParse(workingText, NumberStyles.HexNumber, null, out var tempLongValue);
                        value = tempLongValue;
                        break;
                }
            }
            catch (Exception)
            {
                value = 0;
            }
            return value;
        }

        string RemoveHexPrefix(string text)
        {
            var tempText = text;
            var hexDigits = GetHexDigits();
            // The prefix test ignores case, so "0X" is stripped too.
            if (tempText.StartsWith("0x", true, null))
            {
                tempText = tempText.Substring(2);
            }
            // Only the rightmost hexDigits characters are kept, so digits typed at the end push
            // older ones out on the left. Example: at width 2, "0x3A" with '5' typed at the end
            // reads "0x3A5" and becomes "A5".
            if (tempText.Length > hexDigits)
            {
                tempText = tempText.Substring(tempText.Length - hexDigits, hexDigits);
            }
            return tempText;
        }

        void UpdateHexUnit()
        {
            // compose text 
            string text = ComposeHexValueText(IntValue);

            // show
            ShowText(text);
        }

        /// <summary>
        /// Starts at the end of the old selection and shifts by the change in digit count, so the
        /// caret keeps its distance from the right end. A result below 2 is moved by 2 so it clears
        /// the "0x" prefix. Example: a caret at 4 with the width growing from 2 to 4 digits moves
        /// to 6.
        /// </summary>
        void SetHexValueCaret(int caretIndex, int selectionLength)
        {
            int hexDigits = GetHexDigits();

            caretIndex = caretIndex + selectionLength;
            if (_oldHexDigits < hexDigits)
            {
                caretIndex = caretIndex + GetHexDigits() - _oldHexDigits;
            }
            else if (_oldHexDigits > hexDigits)
            {
                caretIndex = caretIndex - _oldHexDigits + GetHexDigits();
            }

            if (caretIndex < 2)
            {
                caretIndex = caretIndex + 2;
            }

            SetCaretIndex(caretIndex);
        }

        int GetHexDigits()
        {
            int hexDigits;
            // An explicit HexDigitsCount wins. With 0, the width comes from DataType (2, 4, 8 or
            // 16 digits for 8 to 64 bits), or, for DT_UNKNOWN, from the current value.
            switch (HexDigitsCount)
            {
                case 0:
                    switch (DataType)
                    {
                        case EDataType.DT_INT8:
                            hexDigits = 2;
                            break;
                        case EDataType.DT_UINT8:
                            hexDigits = 2;
                            break;
                        case EDataType.DT_INT16:
                            hexDigits = 4;
                            break;
                        case EDataType.DT_UINT16:
                            hexDigits = 4;
                            break;
                        case EDataType.DT_INT32:
                            hexDigits = 8;
                            break;
                        case EDataType.DT_UINT32:
                            hexDigits = 8;
                            break;
                        case EDataType.DT_INT64:
                            hexDigits = 16;
                            break;
                        case EDataType.DT_UINT64:
                            hexDigits = 16;
                            break;
                        default:
                            hexDigits = GetHexDigitsDependingOnValue();
                            break;
                    }
                    break;
                default:
                    hexDigits = HexDigitsCount;
                    break;
            }
            return hexDigits;
        }

        int GetHexDigitsDependingOnValue()
        {
            int hexDigits;
            // Takes the smallest of 2, 4, 8 or 16 digits that holds a non-negative value;
            // negatives take 16. Example: 255 gives 2, 300 gives 4, 70000 gives 8. The width can
            // therefore change while typing, which SetHexValueCaret offsets through _oldHexDigits.
            if (IntValue >= 0)
            {
                if (255 >= IntValue)
                {
                    hexDigits = 2;
                }
                else if (65535 >= IntValue)
                {
                    hexDigits = 4;
                }
                else if (4294967295 >= IntValue)
                {
                    hexDigits = 8;
                }
                else
                {
                    hexDigits = 16;
                }
            }
            else
            {
                hexDigits = 16;
            }
            return hexDigits;
        }

        string ComposeHexValueText(long value)
        {
            string text;
            // The format follows the digit count through GetComposeHexDataType, and the value is
            // cast to that width first, so a negative value shows its two's complement: -1 with 4
            // digits gives "0xFFFF". Any other count formats the full long with that many digits
            // as the minimum.
            switch (GetComposeHexDataType())
            {
                case EDataType.DT_INT8:
                    text = string.Format("0x{0:X2}", (Byte)value);
                    break;
                case EDataType.DT_UINT8:
                    text = string.Format("0x{0:X2}", (Byte)value);       
                    break;
                case EDataType.DT_INT16:
                    text = string.Format("0x{0:X4}", (Int16)value);       
                    break;
                case EDataType.DT_UINT16:
                    text = string.Format("0x{0:X4}", (Int16)value);       
                    break;
                case EDataType.DT_INT32:
                    text = string.Format("0x{0:X8}", (Int32)value);       
                    break;
                case EDataType.DT_UINT32:
                    text = string.Format("0x{0:X8}", (Int32)value);       
                    break;
                case EDataType.DT_INT64:
                    text = string.Format("0x{0:X16}", value);       
                    break;
                case EDataType.DT_UINT64:
                    text = string.Format("0x{0:X16}", value);       
                    break;
                default:
                    text = String.Format(string.Format("0x{{0:X{0}}}", GetHexDigits()), value);
                    break;
            }
            text = AddUnitText(text);
            return text;
        }

        /// <summary>
        /// Maps 2, 4, 8 and 16 digits to the unsigned types; any other count, such as a
        /// HexDigitsCount of 6, gives DT_UNKNOWN.
        /// </summary>
        EDataType GetComposeHexDataType()
        {
            EDataType composeHexDataType = EDataType.DT_UNKNOWN;
            switch (GetHexDigits())
            {
                case 2:
                    composeHexDataType = EDataType.DT_UINT8;
                    break;
                case 4:
                    composeHexDataType = EDataType.DT_UINT16;
                    break;
                case 8:
                    composeHexDataType = EDataType.DT_UINT32;
                    break;
                case 16:
                    composeHexDataType = EDataType.DT_UINT64;
                    break;
            }
            return composeHexDataType;
        }

        #endregion

        #region tool tip

        void ShowRange(string rangeString, bool remarkAdded)
        {
            // Shows the tooltip only while the mouse is over the control or it has focus, so limit
            // changes from bindings do not open it on an idle field; the caller sets ValidValue
            // either way.
            if ((this.IsMouseOver) || (this.IsFocused))
            {
                if (_toolTip == null)
                {
                    // Created once; the custom placement callback supplies its candidate
                    // positions.
                    _toolTip = new ToolTip
                    {
                        PlacementTarget = this,
                        Placement = System.Windows.Controls.Primitives.PlacementMode.Custom,
                        CustomPopupPlacementCallback = CustomPopupPlacementCallback
                    };
                }

                _toolTip.Content = rangeString;
                _toolTip.IsOpen = true;


                this.ToolTip = _toolTip;
                if (_timer == null)
                {
                    _timer = new System.Timers.Timer(_toolTipTimeout);
                    _timer.Elapsed += ToolTipTimeElapsed;
                }
                // The timer is stopped and restarted on every call, so each new message gets a
                // full timeout, and the interval is recomputed each time from the current
                // ToolTipTimeout.
                _timer.Stop();

                _timer.Interval = GetTooltipTimeout(remarkAdded);
                _timer.Start();
            }
        }

        double GetTooltipTimeout(bool remarkAdded)
        {
            double tooltipTimeout = _toolTipTimeout;
            if (remarkAdded)
            {
                tooltipTimeout = tooltipTimeout + RemarkToolTipTimeoutOffset;
            }
            return tooltipTimeout;
        }

        /// <summary>
        /// Runs on every successful validation: stops the timer, closes the popup and detaches it
        /// from the control.
        /// </summary>
        void RemoveRange()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
            HideToolTip();
            this.ToolTip = null;
        }

        void HideToolTip()
        {
            if (_toolTip != null)
            {
                _toolTip.IsOpen = false;
            }
        }

        /// <summary>
        /// Three candidate positions in order of preference, each with a 1-pixel gap: right of the
        /// control at its top, below it right-aligned, and above it right-aligned, offset upward by
        /// the control's height.
        /// </summary>
        CustomPopupPlacement[] CustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            CustomPopupPlacement placement1 = new CustomPopupPlacement(new Point(targetSize.Width + 1, 0), System.Windows.Controls.Primitives.PopupPrimaryAxis.Vertical);
            CustomPopupPlacement placement2 = new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, targetSize.Height + 1), System.Windows.Controls.Primitives.PopupPrimaryAxis.Horizontal);
            CustomPopupPlacement placement3 = new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, -targetSize.Height - 1), System.Windows.Controls.Primitives.PopupPrimaryAxis.Horizontal);

            return new[] { placement1, placement2, placement3 };
        }

        void ToolTipTimeElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread. The timer is stopped so it does not fire
            // again, and the popup is closed through the Dispatcher because it belongs to the UI
            // thread.
            _timer.Stop();
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(HideToolTip));
        }

        #endregion
        
        void HandleDeleteKey(KeyEventArgs e)
        {
            switch (this.DataFormat)
            {
                case EDataFormat.DF_HEX:
                    // In hex, Delete advances the saved caret by one, so SetHexValueCaret places
                    // the caret one step further right after the update.
                    _caretIndex++;
                    break;
                case EDataFormat.DF_DOUBLE:
                    this.IncrementCaretPositionIfDecimalPointIsDeleted(e);
                    break;
            }
        }

        void HandleBackKey(KeyEventArgs e)
        {
            var tempDataFormat = DataFormat;

            if (tempDataFormat == EDataFormat.DF_DOUBLE)
            {
                DecrementCaretPositionIfDecimalPointIsDeleted(e);
            }
        }

        /// <summary>
        /// When the character right of the caret is the decimal point, the caret jumps past it
        /// before the key is processed, so Delete removes the first decimal digit instead of the
        /// point.
        /// </summary>
        void IncrementCaretPositionIfDecimalPointIsDeleted(KeyEventArgs e)
        {
            var txtbox = e.Source as DaltelixTextBox;

            if (txtbox != null && CaretIndex < txtbox.Text.Length && txtbox.Text[CaretIndex] == '.')
            {
                SetCaretIndex(CaretIndex + 1);
            }
        }
        
        /// <summary>
        /// Backspace counterpart: with the point left of the caret, the caret steps in front of it,
        /// so the digit before the point is removed instead.
        /// </summary>
        void DecrementCaretPositionIfDecimalPointIsDeleted(KeyEventArgs e)
        {
            var txtbox = e.Source as DaltelixTextBox;

            if (txtbox != null && CaretIndex - 1 >= 0 && txtbox.Text[CaretIndex - 1] == '.')
            {
                SetCaretIndex(CaretIndex - 1);
            }
        }

        #endregion
    }
}
