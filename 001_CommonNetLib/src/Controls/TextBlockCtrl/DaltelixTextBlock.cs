/*
 * Shows a long or double value as text in a WPF TextBlock, formatted as decimal, hex or
 * fixed-point, with an optional unit suffix. The dependency properties are registered in the
 * static constructor, and their change callbacks lead to UpdateValue. UpdateValue picks
 * UpdateIntValue, UpdateDoubleValue or UpdateHexValue by DataFormat. Each of these parses the
 * current Text without its unit, applies any pending sign or bitwise-not request, writes IntValue
 * or DoubleValue and rebuilds Text. Typed characters go through OnPreviewTextInput, which sets the
 * _minusPressed, _plusPressed and _hexNot flags that the next update reads and clears. Writing
 * IntValue inside an update can fire its callback again, so updates may nest before the outer one
 * writes the final Text.
 */
#region Using

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Controls.TextBoxCtrl;

#endregion

namespace CommonNetLib.Controls.TextBlockCtrl {
    /// <summary>
    /// The enum types for data type, format and validate mode come from DaltelixTextBox. Numeric
    /// output is right-aligned once DataFormat changes away from DF_TEXT.
    /// </summary>
    public class DaltelixTextBlock : TextBlock {
        #region Constants

        /// <summary>
        /// Single-character strings compared ordinally against typed text and used to build and
        /// strip sign, unit separator and decimal point.
        /// </summary>
        private const string MinusString = "-";
        private const string PlusString = "+";
        private const string WhiteSpaceString = " ";
        private const string PeriodString = ".";

        #endregion

        #region Static property handler

        /// <summary>
        /// Registered in the static constructor. Each property that has a callback forwards to a
        /// static method, which casts the sender and calls an instance handler.
        /// </summary>
        private static readonly DependencyProperty ValidateModeProperty;
        private static readonly DependencyProperty ValidValueProperty;

        private static readonly DependencyProperty DataTypeProperty;
        private static readonly DependencyProperty DataFormatProperty;

        private static readonly DependencyProperty DecimalPlacesProperty;
        private static readonly DependencyProperty HexDigitsCountProperty;
        private static readonly DependencyProperty HideHexPrefixProperty;

        private static readonly DependencyProperty UnitTextProperty;

        private static readonly DependencyProperty IntValueMinProperty;
        private static readonly DependencyProperty IntValueMaxProperty;
        private static readonly DependencyProperty IntValueProperty;

        private static readonly DependencyProperty DoubleValueMinProperty;
        private static readonly DependencyProperty DoubleValueMaxProperty;
        private static readonly DependencyProperty DoubleValueProperty;

        #endregion

        #region Member variables

        /// <summary>
        /// Sign requests from typed '-' or '+'. They are set in CheckSignChar and cleared at the
        /// end of every Update*Value method, so they affect exactly one update.
        /// </summary>
        private bool _minusPressed = false;
        private bool _plusPressed = false;
        /// <summary>
        /// Set by a typed '!' in hex format. HandleBitwiseNot reads it and clears it, so one
        /// keystroke inverts the value once.
        /// </summary>
        private bool _hexNot = false;

        /// <summary>
        /// Counts digits accepted by CheckIntChar and CheckDoubleChar. Nothing in this class resets
        /// it, so it only grows.
        /// </summary>
        private int _caretIndex = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look for a default style keyed to this type rather
        /// than to TextBlock.
        /// </summary>
        static DaltelixTextBlock() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (DaltelixTextBlock), new FrameworkPropertyMetadata(typeof (DaltelixTextBlock)));

            ValidateModeProperty = DependencyProperty.Register(
                                                               "ValidateMode",
                                                               typeof (DaltelixTextBox.EValidateMode),
                                                               typeof (DaltelixTextBlock),
                                                               new PropertyMetadata(DaltelixTextBox.EValidateMode.OnAnyChange));


            // Defaults to true. The CLR setter below throws, so only a direct SetValue on this
            // property can change it.
            ValidValueProperty = DependencyProperty.Register(
                                                             "ValidValue",
                                                             typeof (bool),
                                                             typeof (DaltelixTextBlock),
                                                             new PropertyMetadata(true));


            DataTypeProperty = DependencyProperty.Register(
                                                           "DataType",
                                                           typeof (DaltelixTextBox.EDataType),
                                                           typeof (DaltelixTextBlock),
                                                           new PropertyMetadata(DaltelixTextBox.EDataType.DT_UNKNOWN,
                                                                                DataTypeChanged));

            DataFormatProperty = DependencyProperty.Register(
                                                             "DataFormat",
                                                             typeof (DaltelixTextBox.EDataFormat),
                                                             typeof (DaltelixTextBlock),
                                                             new PropertyMetadata(DaltelixTextBox.EDataFormat.DF_TEXT,
                                                                                  DataFormatChanged));

            DecimalPlacesProperty = DependencyProperty.Register(
                                                             "DecimalPlaces",
                                                             typeof(int),
                                                             typeof(DaltelixTextBlock),
                                                             new PropertyMetadata(0,
                                                                                  DecimalPlacesChanged));

            HexDigitsCountProperty = DependencyProperty.Register(
                                                "HexDigitsCount",
                                                typeof(int),
                                                typeof(DaltelixTextBlock),
                                                new PropertyMetadata(0,
                                                                     HexDigitsCountChanged));

            HideHexPrefixProperty = DependencyProperty.Register(
                                                             "HideHexPrefix",
                                                             typeof(bool),
                                                             typeof(DaltelixTextBlock),
                                                             new PropertyMetadata(false,
                                                                                  HideHexPrefixChanged));

            UnitTextProperty = DependencyProperty.Register(
                                                             "UnitText",
                                                             typeof (string),
                                                             typeof (DaltelixTextBlock),
                                                             new PropertyMetadata(string.Empty,
                                                                                  UnitTextChanged));

            // The defaults matter for callbacks: IntValue starts at 0, so assigning 0 raises no
            // change and leaves Text alone, while any other value reformats.
            IntValueProperty = DependencyProperty.Register(
                                                           "IntValue",
                                                           typeof (long),
                                                           typeof (DaltelixTextBlock),
                                                           new PropertyMetadata(0L,
                                                                                IntValueChanged));

            IntValueMinProperty = DependencyProperty.Register(
                                                              "IntValueMin",
                                                              typeof (long),
                                                              typeof (DaltelixTextBlock),
                                                              new PropertyMetadata(0L,
                                                                                   IntValueMinChanged));
            IntValueMaxProperty = DependencyProperty.Register(
                                                              "IntValueMax",
                                                              typeof (long),
                                                              typeof (DaltelixTextBlock),
                                                              new PropertyMetadata(0L,
                                                                                   IntValueMaxChanged));

            // DoubleValue starts at negative infinity, so the first assignment of any finite
            // value, 0.0 included, raises DoubleValueChanged and reformats the text.
            DoubleValueProperty = DependencyProperty.Register(
                                                              "DoubleValue",
                                                              typeof (double),
                                                              typeof (DaltelixTextBlock),
                                                              new PropertyMetadata(Double.NegativeInfinity,
                                                                                   DoubleValueChanged));

            DoubleValueMinProperty = DependencyProperty.Register(
                                                                 "DoubleValueMin",
                                                                 typeof (double),
                                                                 typeof (DaltelixTextBlock),
                                                                 new PropertyMetadata(0.0,
                                                                                      DoubleValueMinChanged));

            DoubleValueMaxProperty = DependencyProperty.Register(
                                                                 "DoubleValueMax",
                                                                 typeof (double),
                                                                 typeof (DaltelixTextBlock),
                                                                 new PropertyMetadata(0.0,
                                                                                      DoubleValueMaxChanged));
        }

        #endregion

        #region Public property handler

        public DaltelixTextBox.EDataType DataType {
            get { return (DaltelixTextBox.EDataType) GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }
        public DaltelixTextBox.EDataFormat DataFormat {
            get { return (DaltelixTextBox.EDataFormat) GetValue(DataFormatProperty); }
            set { SetValue(DataFormatProperty, value); }
        }

        /// <summary>
        /// Negative input is stored as 0. Only this CLR setter applies that limit; a SetValue call
        /// or binding on the property skips it.
        /// </summary>
        public int DecimalPlaces {
            get { return (int) GetValue(DecimalPlacesProperty); }
            set {
                var format = (value > 0) ? value : 0;
                SetValue(DecimalPlacesProperty, format);
            }
        } 
        /// <summary>
        /// Same clamp as DecimalPlaces. Here 0 means the digit count comes from DataType or the
        /// value (see GetHexDigits).
        /// </summary>
        public int HexDigitsCount {
            get { return (int) GetValue(HexDigitsCountProperty); }
            set {
                var format = (value > 0) ? value : 0;
                SetValue(HexDigitsCountProperty, format);
            }
        }
        public bool HideHexPrefix {
            get { return (bool) GetValue(HideHexPrefixProperty); }
            set {
                SetValue(HideHexPrefixProperty, value);
            }
        }

        public string UnitText {
            get { return (string) GetValue(UnitTextProperty); }
            set { SetValue(UnitTextProperty, value); }
        }

        #endregion

        #region Property callback's

        private static void DataTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnDataTypeChanged();
        }
        private static void DataFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnDataFormatChanged();
        }

        private static void DecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock)d).OnDecimalPlacesChanged();
        }
        private static void HexDigitsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnHexDigitsCountChanged();
        }
        private static void HideHexPrefixChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock)d).HideHexPrefixChanged();
        }

        private static void IntValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnIntValueChanged();
        }
        private static void IntValueMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnIntValueMinChanged();
        }
        private static void IntValueMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnIntValueMaxChanged();
        }

        private static void DoubleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnDoubleValueChanged();
        }
        private static void DoubleValueMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnDoubleValueMinChanged();
        }
        private static void DoubleValueMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DaltelixTextBlock) d).OnDoubleValueMaxChanged();
        }

        /// <summary>
        /// The old unit must be stripped from Text before OnUnitTextChanged reformats.
        /// RemoveUnitText only strips the new unit, so without this step "12 mV" changed to unit
        /// "V" would keep "mV" inside the parsed text; with it the result is "12 V".
        /// </summary>
        private static void UnitTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var tb = (DaltelixTextBlock) d;
            if ((DaltelixTextBox.EDataFormat.DF_TEXT != tb.DataFormat) && (null != tb.Text)) {
                tb.Text = RemoveUnit(tb.Text, e.OldValue as string);
            }
            tb.OnUnitTextChanged();
        }

        #endregion

        #region Protected property handler

        protected void OnDataTypeChanged() { }
        /// <summary>
        /// Plain text is left-aligned; every numeric format is right-aligned.
        /// </summary>
        protected void OnDataFormatChanged() {
            TextAlignment = (DaltelixTextBox.EDataFormat.DF_TEXT == DataFormat) ? TextAlignment.Left : TextAlignment.Right;
        }

        /// <summary>
        /// In double format a DecimalPlaces of 0 is replaced with 1. That assignment re-enters this
        /// callback, so UpdateValue runs for the value 1 and then once more when the outer call
        /// continues.
        /// </summary>
        protected void OnDecimalPlacesChanged() {
            if (DaltelixTextBox.EDataFormat.DF_DOUBLE == DataFormat) {
                if (0 == DecimalPlaces) {
                    DecimalPlaces = 1;
                }
                UpdateValue();
            }
        }
        protected void OnHexDigitsCountChanged() {
            if (DaltelixTextBox.EDataFormat.DF_HEX == DataFormat) {
                UpdateValue();
            }
        }
        protected void OnHexDigitsGroupLengthChanged() {
            if (DaltelixTextBox.EDataFormat.DF_HEX == DataFormat) {
                UpdateValue();
            }
        }
        protected void HideHexPrefixChanged() {
            if (DaltelixTextBox.EDataFormat.DF_HEX == DataFormat) {
                UpdateValue();
            }
        }

        /// <summary>
        /// Re-running the update appends the new unit to the freshly composed number. DF_TEXT
        /// content is never changed here.
        /// </summary>
        protected void OnUnitTextChanged() {
            if (DaltelixTextBox.EDataFormat.DF_TEXT != DataFormat) {
                UpdateValue();
            }
        }

        /// <summary>
        /// Writes the raw number into Text and lets UpdateValue parse it back into a final
        /// formatted string with prefix and unit. When Text already equals the raw form, or Text is
        /// null, nothing is redone.
        /// </summary>
        protected void OnIntValueChanged() {
            var changed = false;


            if (DaltelixTextBox.EDataFormat.DF_INT == DataFormat) {
                // D1 gives at least one digit, so 0 becomes "0" and 42 becomes "42". There is no
                // unit yet; UpdateIntValue appends it.
                var newText = string.Format("{0:D1}", IntValue);
                if ((null != Text) && (Text != newText)) {
                    Text = newText;
                    changed = true;
                }
            }
            else if (DaltelixTextBox.EDataFormat.DF_HEX == DataFormat) {
                // For a negative long, X gives the 64-bit two's complement form, e.g. -1 gives
                // "FFFFFFFFFFFFFFFF". UpdateHexValue then keeps only the rightmost digits the data
                // type allows, so with DT_INT8 and IntValue 0x1234 the text becomes "34". The
                // value is parsed as 52, the write of 52 nests one more callback, and the final
                // Text is "0x34" with IntValue 52.
                var newText = string.Format("{0:X}", IntValue);
                if ((null != Text) && (Text != newText)) {
                    Text = newText;
                    changed = true;
                }
            }

            if (changed) {
                UpdateValue();
            }
        }
        /// <summary>
        /// Bound changes only re-run formatting for the integer-based formats.
        /// </summary>
        protected void OnIntValueMinChanged() {
            if ((DaltelixTextBox.EDataFormat.DF_INT == DataFormat) ||
                (DaltelixTextBox.EDataFormat.DF_HEX == DataFormat)) {
                UpdateValue();
            }
        }
        protected void OnIntValueMaxChanged() {
            if ((DaltelixTextBox.EDataFormat.DF_INT == DataFormat) ||
                (DaltelixTextBox.EDataFormat.DF_HEX == DataFormat)) {
                UpdateValue();
            }
        }

        /// <summary>
        /// F20 writes the value with twenty decimals, e.g. 1.5 gives "1.50000000000000000000".
        /// UpdateDoubleValue then cuts this to DecimalPlaces, giving "1.50" for 2, and writes back
        /// the same 1.5, which raises no further change.
        /// </summary>
        protected void OnDoubleValueChanged() {
            if (DaltelixTextBox.EDataFormat.DF_DOUBLE == DataFormat) {
                var newText = string.Format("{0:F20}", DoubleValue);
                if ((null != Text) && (Text != newText)) {
                    Text = newText;
                    UpdateValue();
                }
                else {
                    Text = newText;
                }
            }
        }
        protected void OnDoubleValueMinChanged() {
            if (DaltelixTextBox.EDataFormat.DF_DOUBLE == DataFormat) {
                UpdateValue();
            }
        }
        protected void OnDoubleValueMaxChanged() {
            if (DaltelixTextBox.EDataFormat.DF_DOUBLE == DataFormat) {
                UpdateValue();
            }
        }

        #endregion

        #region Public property handler

        public DaltelixTextBox.EValidateMode ValidateMode {
            get { return (DaltelixTextBox.EValidateMode)GetValue(ValidateModeProperty); }
            set { SetValue(ValidateModeProperty, value); }
        }

        /// <summary>
        /// Reading returns the stored value. Assigning through this property always throws.
        /// </summary>
        public bool ValidValue {
            get { return (bool) GetValue(ValidValueProperty); }
            set { throw new Exception("An attempt to modify Read-Only property"); }
        }

        public long IntValue {
            get { return (long) GetValue(IntValueProperty); }
            set {
                SetValue(IntValueProperty, value);
            }
        }
        public long IntValueMin {
            get { return (long) GetValue(IntValueMinProperty); }
            set {
                SetValue(IntValueMinProperty, value);
            }
        }
        public long IntValueMax {
            get { return (long) GetValue(IntValueMaxProperty); }
            set {
                SetValue(IntValueMaxProperty, value);
            }
        }

        public double DoubleValue {
            get { return (double) GetValue(DoubleValueProperty); }
            set {
                SetValue(DoubleValueProperty, value);
            }
        }
        public double DoubleValueMin {
            get { return (double) GetValue(DoubleValueMinProperty); }
            set { SetValue(DoubleValueMinProperty, value); }
        }
        public double DoubleValueMax {
            get { return (double) GetValue(DoubleValueMaxProperty); }
            set { SetValue(DoubleValueMaxProperty, value); }
        }

        #endregion

        #region UI event handler

        /// <summary>
        /// Any character the current format rejects is marked handled, so it never reaches the
        /// text. Before that it is offered to CheckSignChar, so '-' and '+' are rejected as text
        /// but still act as sign requests.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            base.OnPreviewTextInput(e);

            if (false == CheckChar(e.Text)) {
                CheckSignChar(e.Text);
                e.Handled = true;
            }
        }

        #endregion

        #region Private member functions

        /// <summary>
        /// DF_TEXT and any other format fall through without touching Text or the values.
        /// </summary>
        private void UpdateValue() {
            switch (DataFormat) {
                case DaltelixTextBox.EDataFormat.DF_INT:
                    UpdateIntValue();
                    break;
                case DaltelixTextBox.EDataFormat.DF_DOUBLE:
                    UpdateDoubleValue();
                    break;
                case DaltelixTextBox.EDataFormat.DF_HEX:
                    UpdateHexValue();
                    break;
            }
        }

        /// <summary>
        /// Returns false for any format not listed, which makes OnPreviewTextInput swallow the
        /// input.
        /// </summary>
        bool CheckChar(string testChar) {
            bool ret = false;

            switch (DataFormat) {
                case DaltelixTextBox.EDataFormat.DF_INT:
                    ret = CheckIntChar(testChar);
                    break;
                case DaltelixTextBox.EDataFormat.DF_HEX:
                    ret = CheckHexChar(testChar);
                    break;
                case DaltelixTextBox.EDataFormat.DF_DOUBLE:
                    ret = CheckDoubleChar(testChar);
                    break;
                case DaltelixTextBox.EDataFormat.DF_TEXT:
                    ret = true;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Accepts exactly one decimal digit per call. A multi-character composition string is
        /// found by IndexOf only if it is a run inside "0123456789".
        /// </summary>
        bool CheckIntChar(string testChar) {
            var ret = false;

            if (-1 < "0123456789".IndexOf(testChar, StringComparison.Ordinal)) {
                _caretIndex += 1;
                ret = true;
            }
         
            return ret;
        }
        /// <summary>
        /// Only the backspace control character is accepted. Every hex digit is rejected. A '!'
        /// immediately inverts the value through UpdateHexValue and is still rejected, so it never
        /// appears in the text.
        /// </summary>
        bool CheckHexChar(string testChar) {
            var ret = ("\u0008" == testChar) ? true : false;
            if ("!" == testChar) {
                _hexNot = true;
                UpdateHexValue();
            }

            return ret;
        }
        /// <summary>
        /// Accepts digits and '.'. It also requires the count of accepted characters to stay within
        /// the length of the current value formatted to DecimalPlaces. For example, 3.5 with 2
        /// places gives "3.50", so at most five characters are accepted in total.
        /// </summary>
        bool CheckDoubleChar(string testChar) {
            var ret = false;

            if (-1 < "0123456789.".IndexOf(testChar, StringComparison.Ordinal)) {
                var checkString = string.Format(string.Format("{{0:F{0}}}", DecimalPlaces), DoubleValue);
                if (_caretIndex <= checkString.Length) {
                    _caretIndex += 1;
                    ret = true;
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Other characters leave both flags unchanged. If a flag is still set, UpdateValue runs,
        /// and every numeric Update*Value method clears both flags when it finishes.
        /// </summary>
        private void CheckSignChar(string testChar) {
            if (MinusString == testChar) {
                _minusPressed = true;
            } else if (PlusString == testChar) {
                _plusPressed = true;
            }


            if ((_minusPressed) ||
                (_plusPressed)) {
                UpdateValue();
            }
        }

        /// <summary>
        /// Parses the text without its unit, moves or removes the sign according to the pressed
        /// flags, stores the result in IntValue and shows it again. A text that does not parse as a
        /// long gives 0. Worked example: Text "12 V" with '-' pressed gives "-12", then IntValue
        /// -12, then "-12 V". With '+' pressed on "-12 V" the result is "12 V".
        /// </summary>
        private void UpdateIntValue() {
            var workText = RemoveUnitText(Text);

            var setMinus = workText.StartsWith(MinusString);
            workText = HandleMinus(workText, setMinus);

            long number;
            long.TryParse(workText, out number);
            IntValue = number;
            // The sign kept for a zero value comes only from the text. A '-' pressed on "0"
            // therefore gives "0", while the text "-0" stays "-0".
            workText = ComposeIntValueText(IntValue, setMinus);
            ShowText(workText);

            _minusPressed = _plusPressed = false;
        }
        /// <summary>
        /// A long cannot hold -0, so a requested minus on zero is added as text: (0, true) with
        /// unit "V" gives "-0 V". Nonzero values carry their own sign from D formatting.
        /// </summary>
        private string ComposeIntValueText(long value, bool minus) {
            var ret = string.Format("{0:D}", value);

            if ((0 == value) &&
                (minus)) {
                ret = ret.Insert(0, MinusString);
            }

            if (false == string.IsNullOrEmpty(UnitText)) {
                ret = ret + WhiteSpaceString + UnitText;
            }

            return ret;
        }

        string RemoveUnitText(string text) {
            // Only the unit behind the number, with the space put before it, is removed before
            // the number is parsed, so hex digits equal to the unit stay in place.
            return RemoveUnit(text, UnitText);
        }
        /// <summary>
        /// Removes a trailing " " + unit, matched ordinally, then trims. Example: ("12 mV", "mV")
        /// gives "12". If the unit is null or empty the text is returned unchanged; if the suffix
        /// is absent it is only trimmed.
        /// </summary>
        private static string RemoveUnit(string text, string unit) {
            if (false == string.IsNullOrEmpty(unit)) {
                if (text.EndsWith(WhiteSpaceString + unit, StringComparison.Ordinal)) {
                    text = text.Substring(0, text.Length - unit.Length - 1);
                }
                text = text.Trim();
            }

            return text;
        }
        /// <summary>
        /// Removes every '-' in the text, then puts one in front when minus is asked for by the
        /// flag or the leading sign, unless '+' was pressed. Example: ("5-", false) with '-'
        /// pressed gives "-5".
        /// </summary>
        string HandleMinus(string text, bool minus) {
            text = text.Replace(MinusString, string.Empty);
            if (((_minusPressed) || (minus)) &&
                (false == _plusPressed)) {
                text = text.Insert(0, MinusString);
            }

            return text;
        }

        private void ShowText(string text) {
            Text = text;
        }

        /// <summary>
        /// The same pipeline as the integer path, plus two steps that settle the decimal point and
        /// cut the fraction to DecimalPlaces before parsing. double.TryParse uses the current
        /// culture, so the '.' handling assumes that culture reads '.' as the decimal separator.
        /// </summary>
        private void UpdateDoubleValue() {
            var workText = RemoveUnitText(Text);

            var setMinus = workText.StartsWith(MinusString);
            workText = HandleMinus(workText, setMinus);
            workText = HandleDecimalPoint(workText);
            workText = HandleDecimalPlaces(workText);

            double number;
            double.TryParse(workText, out number);
            DoubleValue = number;
            // Here a pressed '-' also counts for zero, so '-' on "0.00" shows "-0.00", unlike the
            // integer path.
            workText = ComposeDoubleValueText(DoubleValue, ((_minusPressed) | (setMinus)));
            ShowText(workText);

            _minusPressed = _plusPressed = false;
        }
        /// <summary>
        /// Formats with F and DecimalPlaces, which rounds: 2.345 with 2 places gives "2.35".
        /// CompareTo treats -0.0 and 0.0 as equal, so both count as zero for the minus rule.
        /// </summary>
        private string ComposeDoubleValueText(double value, bool minus) {
            var ret = string.Format(string.Format("{{0:F{0}}}", DecimalPlaces), value);

            if ((0 == value.CompareTo(0.0)) &&
                (minus)) {
                ret = ret.Insert(0, MinusString);
            }

            if (false == string.IsNullOrEmpty(UnitText)) {
                ret = ret + WhiteSpaceString + UnitText;
            }

            return ret;
        }
        /// <summary>
        /// When a second '.' appears, all periods are removed and one is put back one position
        /// before the second period's old index. That places it where the second period sits once
        /// the first is gone. Example: "1.2.3" has periods at 1 and 3, becomes "123", and the '.'
        /// goes in at index 2, giving "12.3". With three or more periods only the second one's
        /// position is used.
        /// </summary>
        string HandleDecimalPoint(string text) {
            var idxDecimalPoint = text.IndexOf(PeriodString, StringComparison.Ordinal);
            var idxCaret = text.IndexOf(PeriodString, (idxDecimalPoint + 1), StringComparison.Ordinal);
            if (((-1) != idxDecimalPoint) &&
                ((-1) != idxCaret)) {
                var pos = idxCaret;
                text = text.Replace(PeriodString, string.Empty);

                if (pos > idxCaret) {
                    pos -= 1;
                }
                pos -= 1;
                text = text.Insert(pos, PeriodString);
            }

            return text;
        }
        /// <summary>
        /// Truncates rather than rounds. For "3.14159" with 2 places, the cut length is 1 + 1 + 2 =
        /// 4, giving "3.14". Text without '.' is returned as is.
        /// </summary>
        string HandleDecimalPlaces(string text) {
            if (-1 < text.IndexOf(PeriodString, StringComparison.Ordinal)) {
                var lenDecimalPlaces = text.IndexOf(PeriodString, StringComparison.Ordinal) + 1 + DecimalPlaces;
                if (lenDecimalPlaces < text.Length) {
                    text = text.Substring(0, lenDecimalPlaces);
                }
            }

            return text;
        }

        /// <summary>
        /// Negates only when the sign must change: '-' on a positive value or '+' on zero or a
        /// negative value. The value is first narrowed to the signed width, so in DT_INT8 5 becomes
        /// -5, which later shows as "0xFB". Unsigned and unknown types are returned unchanged.
        /// </summary>
        private long HandleMinusOrPlusPressed(long value) {
            long ret = value;

            if (((_minusPressed) && (0 < value)) ||
                ((_plusPressed) && (0 >= value))) {
                switch (DataType) {
                    case DaltelixTextBox.EDataType.DT_INT8: {
                        var sValue = (sbyte) value;
                        ret = (-1 * sValue);
                    } break;
                    case DaltelixTextBox.EDataType.DT_INT16: {
                        var sValue = (short) value;
                        ret = (-1 * sValue);
                    } break;
                    case DaltelixTextBox.EDataType.DT_INT32: {
                        var sValue = (int)value;
                        ret = (-1 * sValue);
                    } break;
                    case DaltelixTextBox.EDataType.DT_INT64: {
                        var sValue = value;
                        ret = (-1 * sValue);
                    } break;
                    default: {
                        ret = value;
                    } break;
                }
            }

            return ret;
        }
        /// <summary>
        /// Inverts within the data type's width. Signed and byte results are widened with their
        /// sign, so UINT8 5 becomes -6 and later shows as "0xFA". UINT16 is cast back and gives
        /// 65530. UINT32 gives 4294967290. The 64-bit and unknown types invert the full long.
        /// </summary>
        private long HandleBitwiseNot(long value) {
            var ret = value;

            if (_hexNot) {
                switch (DataType) {
                    case DaltelixTextBox.EDataType.DT_INT8: {
                        ret = ~((sbyte)value);
                    } break;
                    case DaltelixTextBox.EDataType.DT_UINT8: {
                        ret = ~((byte)value);
                    } break;
                    case DaltelixTextBox.EDataType.DT_INT16: {
                        ret = ~((short)value);
                    } break;
                    case DaltelixTextBox.EDataType.DT_UINT16: {
                        ret = (ushort)(~((ushort)value));
                    } break;
                    case DaltelixTextBox.EDataType.DT_INT32: {
                        ret = ~((int)value);
                    } break;
                    case DaltelixTextBox.EDataType.DT_UINT32: {
                        ret = ~((uint)value);
                    } break;
                    case DaltelixTextBox.EDataType.DT_INT64: {
                        ret = ~value;
                    } break;
                    case DaltelixTextBox.EDataType.DT_UINT64: {
                        ret = ~value;
                    } break;
                    case DaltelixTextBox.EDataType.DT_UNKNOWN: default: {
                        ret = ~value;
                    } break;
                }

                // The flag is cleared here, not in UpdateHexValue, so only a pending '!' is
                // applied once.
                _hexNot = false;
            }

            return ret;
        }
        /// <summary>
        /// Order matters: the text is parsed at the width of the data type, then the sign and the
        /// inversion are applied, and only then is IntValue written. The write can fire
        /// OnIntValueChanged and nest another update before the final text is shown.
        /// </summary>
        private void UpdateHexValue() {
            var workText = RemoveUnitText(Text);

            var number = ConvertHexValueTextToLong(workText);
            number = HandleMinusOrPlusPressed(number);
            number = HandleBitwiseNot(number);
            IntValue = number;
            workText = ComposeHexValueText(IntValue);
            ShowText(workText);

            _minusPressed = _plusPressed = false;
        }
        /// <summary>
        /// Parses the hex digits at the width of DataType. Signed types read them as two's
        /// complement, so "80" in DT_INT8 gives -128. A failed parse gives 0. A ulong above
        /// long.MaxValue comes back negative after the cast.
        /// </summary>
        private long ConvertHexValueTextToLong(string text) {
            long ret;

            try {
                var wText = RemoveHexPrefix(text);

                switch (DataType) {
                    case DaltelixTextBox.EDataType.DT_INT8: {
                        sbyte number;
                        sbyte.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_UINT8: {
                        byte number;
                        byte.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_INT16: {
                        short number;
                        short.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_UINT16: {
                        ushort number;
                        ushort.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_INT32: {
                        int number;
                        int.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_UINT32: {
                        uint number;
                        uint.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_INT64: {
                        long number;
                        long.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_UINT64: {
                        ulong number;
                        ulong.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = (long)number;
                    }
                        break;
                    case DaltelixTextBox.EDataType.DT_UNKNOWN:
                    default: {
                        long number;
                        long.TryParse(wText, NumberStyles.HexNumber, null, out number);
                        ret = number;
                    }
                        break;
                }
            }
            catch (Exception) {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Strips a leading "0x" or "0X", then keeps only the rightmost nDigits characters.
        /// Example: "0x1234" with 2 digits gives "34".
        /// </summary>
        string RemoveHexPrefix(string text) {
            var wText = text;

            var nDigits = GetHexDigits();
            if (wText.StartsWith("0x", true, null)) {
                wText = wText.Substring(2);
            }
            if (wText.Length > nDigits) {
                wText = wText.Substring(wText.Length - nDigits, nDigits);
            }

            return wText;
        }
        /// <summary>
        /// A nonzero HexDigitsCount always wins. Otherwise the width follows the data type: 2, 4, 8
        /// or 16 digits. For an unknown type it follows the current value.
        /// </summary>
        int GetHexDigits() {
            int ret;

            if (0 == HexDigitsCount) {
                switch (DataType) {
                    case DaltelixTextBox.EDataType.DT_INT8:
                    case DaltelixTextBox.EDataType.DT_UINT8:
                        ret = 2;
                        break;
                    case DaltelixTextBox.EDataType.DT_INT16:
                    case DaltelixTextBox.EDataType.DT_UINT16:
                        ret = 4;
                        break;
                    case DaltelixTextBox.EDataType.DT_INT32:
                    case DaltelixTextBox.EDataType.DT_UINT32:
                        ret = 8;
                        break;
                    case DaltelixTextBox.EDataType.DT_INT64:
                    case DaltelixTextBox.EDataType.DT_UINT64:
                        ret = 16;
                        break;
                    case DaltelixTextBox.EDataType.DT_UNKNOWN:
                    default:
                        ret = GetHexDigitsDependingOnValue();
                        break;
                }
            }
            else {
                ret = HexDigitsCount;
            }

            return ret;
        }
        /// <summary>
        /// Picks the smallest of 2, 4, 8 or 16 digits that holds the value: 0xFF gives 2 and 300
        /// gives 4. Any negative value gives 16, since its hex form fills the long.
        /// </summary>
        int GetHexDigitsDependingOnValue() {
            int ret;

            if (0 <= IntValue) {
                if (0xFF >= IntValue) {
                    ret = 2;
                }
                else if (0xFFFF >= IntValue) {
                    ret = 4;
                }
                else if (0xFFFFFFFF >= IntValue) {
                    ret = 8;
                }
                else {
                    ret = 16;
                }
            }
            else {
                ret = 16;
            }

            return ret;
        }

        /// <summary>
        /// The output width comes from the digit count rather than DataType itself. The value is
        /// cast to that width, so negative values appear in two's complement, e.g. -5 with 2 digits
        /// gives "FB". Counts other than 2, 4, 8 or 16 pad the full long to nDigits: 0x1234 with 6
        /// gives "001234".
        /// </summary>
        string ComposeHexValueText(long value) {
            string ret;

            var nDigits = GetHexDigits();

            switch (GetComposeHexDataType()) {
                case DaltelixTextBox.EDataType.DT_INT8:
                case DaltelixTextBox.EDataType.DT_UINT8: {
                    ret = string.Format("{0:X2}", (byte)value);
                } break;
                case DaltelixTextBox.EDataType.DT_INT16:
                case DaltelixTextBox.EDataType.DT_UINT16: {
                    ret = string.Format("{0:X4}", (short)value);
                } break;
                case DaltelixTextBox.EDataType.DT_INT32:
                case DaltelixTextBox.EDataType.DT_UINT32: {
                    ret = string.Format("{0:X8}", (int)value);
                } break;
                case DaltelixTextBox.EDataType.DT_INT64:
                case DaltelixTextBox.EDataType.DT_UINT64: {
                    ret = string.Format("{0:X16}", value);
                } break;
                case DaltelixTextBox.EDataType.DT_UNKNOWN: default: {
                    ret = string.Format(string.Format("{{0:X{0}}}", nDigits), value);
                } break;
            }

            // The "0x" prefix is on by default and comes before the unit: 0x34 with unit "V" shows
            // "0x34 V".
            if (false == HideHexPrefix) {
                ret = "0x" + ret;
            }

            ret = AddUnitText(ret);

            return ret;
        }
        /// <summary>
        /// Maps 2, 4, 8 and 16 digits to the unsigned types of that width. Any other count gives
        /// DT_UNKNOWN, which makes ComposeHexValueText pad to the digit count.
        /// </summary>
        DaltelixTextBox.EDataType GetComposeHexDataType() {
            var ret = DaltelixTextBox.EDataType.DT_UNKNOWN;

            switch (GetHexDigits()) {
                case 2: {
                    ret = DaltelixTextBox.EDataType.DT_UINT8;
                } break;
                case 4: {
                    ret = DaltelixTextBox.EDataType.DT_UINT16;
                } break;
                case 8: {
                    ret = DaltelixTextBox.EDataType.DT_UINT32;
                } break;
                case 16: {
                    ret = DaltelixTextBox.EDataType.DT_UINT64;
                } break;
            }

            return ret;
        }
        /// <summary>
        /// Appends " " + unit when a unit is set, the same form RemoveUnit strips.
        /// </summary>
        string AddUnitText(string value) {
            var ret = value;
            if (false == string.IsNullOrEmpty(UnitText)) {
                ret = ret + WhiteSpaceString + UnitText;
            }

            return ret;
        }

        #endregion
    }
}
