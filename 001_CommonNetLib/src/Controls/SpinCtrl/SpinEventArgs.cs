/*
 * Carries one spin step of a spin control as a routed event argument and computes the value that
 * step produces for integer, floating-point or string values. The constructor fixes the mode,
 * direction, step sizes, the total delta accumulated so far, a factor and a rounding increment.
 * The internal GetNewValue overloads then pick a strategy by mode, or by direction alone for
 * strings. Each numeric strategy first clamps the old value into [valueMin, valueMax] and moves it
 * by a step, then rounds up when increasing and down when decreasing. The delta and factor paths
 * store TotalDelta plus the step they used in NewTotalDelta, where it can be read after the call.
 */
namespace CommonNetLib.Controls.SpinCtrl
{
    using CommonNetLib.Common;
    using CommonNetLib.Common.Rounders;
    using CommonNetLib.Controls.Parameters.Classes;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// All inputs are private and set once in the constructor. The only state a GetNewValue call
    /// changes is NewTotalDelta and, in the progressive-delta path, TotalDelta, which it may reset
    /// to 0.
    /// </summary>
    public class SpinEventArgs : RoutedEventArgs
    {
        #region constructor

        public SpinEventArgs(SpinMode mode,
                             SpinDirection direction,
                             UInt64 delta,
                             UInt64 minDelta,
                             UInt64 totalDelta,
                             Double factor,
                             Double roundingIncrement)
            : base()
        {
            Mode = mode;
            Direction = direction;
            // MinDelta must be assigned before Delta, because the Delta setter clamps against it.
            // In the other order the clamp would compare with 0, and a delta below the minimum
            // would be kept.
            MinDelta = minDelta;
            Delta = delta;
            TotalDelta = totalDelta;
            // NewTotalDelta starts equal to TotalDelta. Paths that never call UpdateNewTotalDelta
            // (discrete values, string lists) therefore report the total unchanged.
            NewTotalDelta = totalDelta;
            Factor = factor;
            RoundingIncrement = roundingIncrement;
        }

        #endregion constructor

        #region private properties

        private SpinMode Mode
        {
            get;
            set;
        }

        private UInt64 _delta;
        private UInt64 Delta
        {
            get
            {
                return _delta;
            }
            set
            {
                // Raises the step to at least MinDelta: a delta of 0 with MinDelta 1 is stored as
                // 1.
                _delta = (value > MinDelta) ? value : MinDelta;
            }
        }

        private UInt64 MinDelta
        {
            get;
            set;
        }

        private UInt64 TotalDelta
        {
            get;
            set;
        }

        private Double Factor
        {
            get;
            set;
        }

        private Double RoundingIncrement
        {
            get;
            set;
        }

        #endregion private properties

        #region public properties

        public SpinDirection Direction
        {
            get;
            private set;
        }

        public UInt64 NewTotalDelta
        {
            get;
            private set;
        }
        #endregion public properties


        #region public interface

        /// <summary>
        /// Dispatches an integer spin by Mode. A mode not matched by any case leaves the result at
        /// 0.
        /// </summary>
        internal Int64 GetNewValue(Int64 oldValue, Int64 valueMin, Int64 valueMax)
        {
            Int64 newValue = 0;

            switch (Mode)
            {
                case SpinMode.Delta:
                    {
                        newValue = CalculateNewValueWithDelta(oldValue, Delta, valueMin, valueMax);
                        break;
                    }
                case SpinMode.DeltaDecimalWhenPressed:
                    {
                        // Progressive mode: the step grows by powers of ten with the accumulated
                        // TotalDelta, bounded by the decimal magnitude of the value itself.
                        newValue = CalculateNewValueWithDelta(oldValue, GetProgressiveDelta(oldValue), valueMin, valueMax);
                        break;
                    }

                case SpinMode.Factor:
                    {
                        newValue = CalculateNewValueWithFactor(oldValue, Factor, valueMin, valueMax, false);
                        break;
                    }

                case SpinMode.FactorWhenPressed:
                    {
                        newValue = CalculateNewValueWithFactor(oldValue, Factor, valueMin, valueMax, true);
                        break;
                    }

                case SpinMode.DiscreteValues:
                    {
                        newValue = CalculateNewValueWithDiscreteStep(oldValue, valueMin, valueMax);
                        break;
                    }
            }

            return newValue;
        }

        /// <summary>
        /// Same dispatch for floating-point values. Here every step counts units of the last of
        /// decimalPlaces digits, so delta 5 with 2 decimal places moves the value by 0.05.
        /// </summary>
        internal Double GetNewValue(Double oldValue, Double valueMin, Double valueMax, UInt32 decimalPlaces)
        {
            Double newValue = 0;

            switch (Mode)
            {
                case SpinMode.Delta:
                    {
                        newValue = CalculateNewValueWithDelta(oldValue, Delta, valueMin, valueMax, decimalPlaces);
                        break;
                    }

                case SpinMode.DeltaDecimalWhenPressed:
                    {
                        newValue = CalculateNewValueWithDelta(oldValue, GetProgressiveDelta(oldValue, decimalPlaces), valueMin, valueMax, decimalPlaces);
                        break;
                    }

                case SpinMode.Factor:
                    {
                        newValue = CalculateNewValueWithFactor(oldValue, Factor, valueMin, valueMax, decimalPlaces, false);
                        break;
                    }

                case SpinMode.FactorWhenPressed:
                    {
                        newValue = CalculateNewValueWithFactor(oldValue, Factor, valueMin, valueMax, decimalPlaces, true);
                        break;
                    }

                case SpinMode.DiscreteValues:
                    {
                        newValue = CalculateNewValueWithDiscreteStep(oldValue, valueMin, valueMax, decimalPlaces);
                        break;
                    }
            }

            return newValue;
        }

        /// <summary>
        /// String values ignore Mode and always move through valueRange by Delta positions.
        /// NewTotalDelta is not updated on this path, and a Direction matched by neither case
        /// returns String.Empty.
        /// </summary>
        internal String GetNewValue(String oldValue, List<ParameterStringValueItem> valueRange)
        {
            String newValue = String.Empty;

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, Delta, valueRange);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, Delta, valueRange);
                        break;
                    }
            }

            return newValue;
        }


        /// <summary>
        /// Moves oldValue by delta within the bounds, then snaps the result to RoundingIncrement:
        /// upward when increasing, downward when decreasing. The rounding therefore never turns the
        /// move back against its direction.
        /// </summary>
        public Int64 CalculateNewValueWithDelta(Int64 oldValue,
                                                     UInt64 delta,
                                                     Int64 valueMin,
                                                     Int64 valueMax)
        {
            Int64 newValue = 0;

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, delta, valueMin, valueMax);
                        newValue = RoundUpValue(newValue, RoundingIncrement);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, delta, valueMin, valueMax);
                        newValue = RoundDownValue(newValue, RoundingIncrement);
                        break;
                    }
            }

            // Records TotalDelta + delta even when clamping at a bound shortened the actual move.
            UpdateNewTotalDelta(delta);

            return newValue;
        }

        private Int64 CalculateNewValueWithFactor(Int64 oldValue,
                                                       Double factor,
                                                       Int64 valueMin,
                                                       Int64 valueMax,
                                                       Boolean useDeltaForFirstClick)
        {
            Int64 newValue = 0;
            // Integer values have no decimal places, so the factor applies to the value itself:
            // oldValue 200 with factor 0.05 gives delta 10.
            UInt32 delta = CalculateDelta(oldValue, factor,0,useDeltaForFirstClick);

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, delta, valueMin, valueMax);
                        newValue = RoundUpValue(newValue, RoundingIncrement);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, delta, valueMin, valueMax);
                        newValue = RoundDownValue(newValue, RoundingIncrement);
                        break;
                    }
            }

            UpdateNewTotalDelta(delta);

            return newValue;
        }

        private Int64 CalculateNewValueWithDiscreteStep(Int64 oldValue,
                                                           Int64 valueMin,
                                                           Int64 valueMax)
        {
            // Discrete mode moves by one unit, then rounds the result with DiscreteValueRounder,
            // up when increasing and down when decreasing. NewTotalDelta keeps the constructor's
            // TotalDelta.
            const UInt32 DiscreteStep = 1;
            Int64 newValue = 0;

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, DiscreteStep, valueMin, valueMax);
                        // The rounder works on Double; the cast back to Int64 truncates any
                        // fractional part toward zero.
                        newValue = (Int64)RoundUpToDiscreteValue(newValue);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, DiscreteStep, valueMin, valueMax);
                        newValue = (Int64)RoundDownToDiscreteValue(newValue);
                        break;
                    }
            }

            return newValue;
        }

        /// <summary>
        /// Clamps before stepping. A value at or above valueMax returns valueMax, and one below
        /// valueMin returns valueMin, without adding the delta. Inside the range the sum is capped
        /// at valueMax: 95 + 10 with valueMax 100 gives 100.
        /// </summary>
        private Int64 IncreaseValue(Int64 oldValue, UInt64 delta, Int64 valueMin, Int64 valueMax)
        {
            Int64 oldValueChanged;

            // Calc new value
            if (oldValue >= valueMax)
            {
                oldValueChanged = valueMax;
            }
            else if (oldValue < valueMin)
            {
                oldValueChanged = valueMin;
            }
            else
            {
                // A delta above UInt32.MaxValue is not added at all; the result goes straight to
                // valueMax.
                if ((delta <= UInt32.MaxValue) &&
                    ((oldValue + (UInt32)delta) <= valueMax))
                {
                    oldValueChanged = oldValue + (UInt32)delta;
                }
                else
                {
                    oldValueChanged = valueMax;
                }
            }

            return oldValueChanged;
        }

        /// <summary>
        /// Mirror of IncreaseValue: 8 - 10 with valueMin 0 gives 0, and a delta above
        /// UInt32.MaxValue goes straight to valueMin.
        /// </summary>
        private Int64 DecreaseValue(Int64 oldValue, UInt64 delta, Int64 valueMin, Int64 valueMax)
        {
            Int64 oldValueChanged;

            // Calc new value
            if (oldValue <= valueMin)
            {
                oldValueChanged = valueMin;
            }
            else if (oldValue > valueMax)
            {
                oldValueChanged = valueMax;
            }
            else
            {
                if ((delta <= UInt32.MaxValue) &&
                   ((oldValue - (UInt32)delta) >= valueMin))
                {
                    oldValueChanged = oldValue - (UInt32)delta;
                }
                else
                {
                    oldValueChanged = valueMin;
                }
            }

            return oldValueChanged;
        }

        private Int64 RoundUpValue(Int64 value, Double roundingIncrement)
        {
            Int64 newValue = value;

            // Rounds only for whole-number increments. A fractional increment such as 2.5 leaves
            // the value unchanged, and so does an increment of 0.
            if (!(Math.Abs(roundingIncrement % 1.0) > 0))
            {
                Int64 increment = Math.Abs((Int64)roundingIncrement);

                if (increment > 0)
                {
                    if (value > 0)
                    {
                        Int64 fraction = value / increment;
                        // Next multiple above: 23 with increment 5 gives fraction 4 and result 25,
                        // while 25 stays 25.
                        newValue = (value % increment == 0) ? value : increment * (fraction + 1);
                    }
                    else if (value < 0)
                    {
                        Int64 fraction = value / increment;
                        // Integer division truncates toward zero, which for negatives already
                        // rounds upward: -23 / 5 is -4, giving -20.
                        newValue = increment * fraction;
                    }
                }
            }

            return newValue;
        }

        private Int64 RoundDownValue(Int64 value, Double roundingIncrement)
        {
            Int64 newValue = value;

            if (!(Math.Abs(roundingIncrement % 1.0) > 0))
            {
                Int64 increment = Math.Abs((Int64)roundingIncrement);

                if (increment > 0)
                {
                    if (value > 0.0)
                    {
                        Int64 fraction = value / increment;
                        // Truncation rounds positives down: 23 with increment 5 gives 20.
                        newValue = increment * fraction;
                    }
                    else if (value < 0.0)
                    {
                        Int64 fraction = value / increment;
                        // For negatives truncation goes toward zero, so one more step down is
                        // needed unless the value is exact. -23 gives fraction -4 and result -25,
                        // while -25 stays.
                        newValue = (value % increment == 0) ? value : increment * (fraction - 1);
                    }
                }
            }

            return newValue;
        }

        #region internal spin calculation methods for Double

        /// <summary>
        /// Floating-point counterpart of the integer delta path; IncreaseValue and DecreaseValue
        /// scale the delta by decimalPlaces.
        /// </summary>
        private Double CalculateNewValueWithDelta(Double oldValue,
                                                     UInt64 delta,
                                                     Double valueMin,
                                                     Double valueMax,
                                                     UInt32 decimalPlaces)
        {
            Double newValue = 0;

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, delta, valueMin, valueMax, decimalPlaces);
                        newValue = RoundUpValue(newValue, RoundingIncrement);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, delta, valueMin, valueMax, decimalPlaces);
                        newValue = RoundDownValue(newValue, RoundingIncrement);
                        break;
                    }
            }

            UpdateNewTotalDelta(delta);

            return newValue;
        }

        private Double CalculateNewValueWithFactor(Double oldValue,
                                                       Double factor,
                                                       Double valueMin,
                                                       Double valueMax,
                                                       UInt32 decimalPlaces,
                                                       Boolean useDeltaForFirstClick)
        {
            Double newValue = 0;
            // oldValue is scaled to an integer count of last-digit units before the factor
            // applies, so the delta comes back in the same units. 12.5 with 1 decimal place is
            // 125; factor 0.1 gives delta 12, a move of 1.2.
            UInt32 delta = CalculateDelta(oldValue, factor, decimalPlaces, useDeltaForFirstClick);

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, delta, valueMin, valueMax, decimalPlaces);
                        newValue = RoundUpValue(newValue, RoundingIncrement);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, delta, valueMin, valueMax, decimalPlaces);
                        newValue = RoundDownValue(newValue, RoundingIncrement);
                        break;
                    }
            }

            UpdateNewTotalDelta(delta);

            return newValue;
        }

        private Double CalculateNewValueWithDiscreteStep(Double oldValue,
                                                         Double valueMin,
                                                         Double valueMax,
                                                         UInt32 decimalPlaces)
        {
            const UInt32 DiscreteStep = 1;
            Double newValue = 0;

            switch (Direction)
            {
                case SpinDirection.Increase:
                    {
                        newValue = IncreaseValue(oldValue, DiscreteStep, valueMin, valueMax, decimalPlaces);
                        newValue = RoundUpToDiscreteValue(newValue);
                        break;
                    }

                case SpinDirection.Decrease:
                    {
                        newValue = DecreaseValue(oldValue, DiscreteStep, valueMin, valueMax, decimalPlaces);
                        newValue = RoundDownToDiscreteValue(newValue);
                        break;
                    }
            }

            return newValue;
        }

        private Double IncreaseValue(Double oldValue, UInt64 delta, Double valueMin, Double valueMax, UInt32 decimalPlaces)
        {
            Double oldValueChanged;

            // Calc new value
            if (oldValue >= valueMax)
            {
                oldValueChanged = valueMax;
            }
            else if (oldValue < valueMin)
            {
                oldValueChanged = valueMin;
            }
            else
            {
                // Unary minus on a UInt32 promotes it to Int64, so -decimalPlaces is a real
                // negative exponent. decimalPlaces 2 and delta 5 give an offset of 0.05, and 1.00
                // with valueMax 1.02 becomes 1.02.
                Double offset = Math.Pow(10, -decimalPlaces) * delta;

                if (oldValue + offset <= valueMax)
                {
                    oldValueChanged = oldValue + offset;
                }
                else
                {
                    oldValueChanged = valueMax;
                }
            }

            return oldValueChanged;
        }

        private Double DecreaseValue(Double oldValue, UInt64 delta, Double valueMin, Double valueMax, UInt32 decimalPlaces)
        {
            Double oldValueChanged;

            // Calc new value
            if (oldValue <= valueMin)
            {
                oldValueChanged = valueMin;
            }
            else if (oldValue > valueMax)
            {
                oldValueChanged = valueMax;
            }
            else
            {
                // Same scaling as in IncreaseValue: 0.03 - 0.05 with valueMin 0 gives 0.
                Double offset = Math.Pow(10, -decimalPlaces) * delta;

                if (oldValue - offset >= valueMin)
                {
                    oldValueChanged = oldValue - offset;
                }
                else
                {
                    oldValueChanged = valueMin;
                }
            }

            return oldValueChanged;
        }

        private Double RoundUpValue(Double value, Double roundingIncrement)
        {
            Double newValue = value;
            // Unlike the integer version, any non-zero increment is used, whole or fractional, and
            // its sign is ignored.
            Double increment = Math.Abs(roundingIncrement);

            if (increment > 0.0)
            {
                if (value > 0.0)
                {
                    // The cast truncates toward zero: 0.23 / 0.1 gives 2, so an off-grid 0.23
                    // becomes 0.1 * 3.
                    Int64 fraction = (Int64)(value / increment);
                    // A value on the grid, up to the error of the binary fraction (0.2 + 0.1 gives
                    // 0.30000000000000004), stays where it is.
                    newValue = IsOnGrid(value, increment) ? value : increment * (fraction + 1);
                }
                else if (value < 0.0)
                {
                    Int64 fraction = (Int64)(value / increment);
                    // For negatives truncation already rounds upward: -0.23 gives fraction -2 and
                    // result -0.2.
                    newValue = increment * fraction;
                }
            }

            return newValue;
        }

        private Double RoundDownValue(Double value, Double roundingIncrement)
        {
            Double newValue = value;
            Double increment = Math.Abs(roundingIncrement);

            if (increment > 0.0)
            {
                if (value > 0.0)
                {
                    Int64 fraction = (Int64)(value / increment);
                    // Truncation rounds positives down: 0.27 with increment 0.1 gives fraction 2
                    // and result 0.2.
                    newValue = increment * fraction;
                }
                else if (value < 0.0)
                {
                    Int64 fraction = (Int64)(value / increment);
                    // Off-grid negatives step one increment further down: -0.23 gives fraction -2
                    // and result 0.1 * -3, about -0.3.
                    newValue = IsOnGrid(value, increment) ? value : increment * (fraction - 1);
                }
            }

            return newValue;
        }

        /// <summary>
        /// Compares the step count with its nearest integer, using a tolerance of 1e-9 times the
        /// count, so larger values get a proportionally wider tolerance. A value of 0 would need an
        /// exact hit, but both callers pass only non-zero values.
        /// </summary>
        private static Boolean IsOnGrid(Double value, Double increment)
        {
            Double steps = value / increment;
            return Math.Abs(steps - Math.Round(steps)) <= 1e-9 * Math.Abs(steps);
        }

        private Double RoundUpToDiscreteValue(Double value)
        {
            // The rounder is a local created per call, so no rounder state carries from one spin
            // to the next.
            var discreteRounder = new DiscreteValueRounder();
            return discreteRounder.RoundUp(value);
        }

        private Double RoundDownToDiscreteValue(Double value)
        {
            var discreteRounder = new DiscreteValueRounder();
            return discreteRounder.RoundDown(value);
        }

        #endregion internal spin calculation methods for Double

        #region internal spin calculation methods for List<String>

        private String IncreaseValue(String oldValue, UInt64 delta, List<ParameterStringValueItem> valueRange)
        {
            String newValue = String.Empty;
            Int32 currentIndex;
            
            // Exact string match against StringValue; FindIndex gives -1 when oldValue is absent.
            currentIndex = valueRange.FindIndex(x => x.StringValue == oldValue);

            // An empty range returns String.Empty. An unmatched value starts at the first item,
            // and a move past the end stops at the last: index 2 + delta 3 in four items gives
            // index 3.
            if (valueRange.Count > 0)
            {
                if (currentIndex < 0)
                {
                    currentIndex = 0;
                }
                else if (currentIndex + (Int32) delta >= valueRange.Count)
                {
                    currentIndex = valueRange.Count - 1;
                }
                else
                {
                    currentIndex += (Int32)delta;
                }

                newValue = valueRange[currentIndex].StringValue;
            }

            return newValue;
        }

        private String DecreaseValue(String oldValue, UInt64 delta, List<ParameterStringValueItem> valueRange)
        {
            String newValue = String.Empty;
            Int32 currentIndex;

            currentIndex = valueRange.FindIndex(x => x.StringValue == oldValue);

            // An unmatched value (-1) falls into the below-zero branch and also lands on the first
            // item. A matched index 1 - delta 3 gives index 0.
            if (valueRange.Count > 0)
            {
                if (currentIndex > valueRange.Count - 1)
                {
                    currentIndex = valueRange.Count - 1;
                }
                else if ((currentIndex - (Int32)delta) < 0)
                {
                    currentIndex = 0;
                }
                else
                {
                    currentIndex -= (Int32)delta;
                }

                newValue = valueRange[currentIndex].StringValue;
            }

            return newValue;
        }

        #endregion internal spin calculation methods for List<String>

        #endregion public interface


        #region private methods

        /// <summary>
        /// Only the sum is published; TotalDelta keeps its value unless the progressive path reset
        /// it to 0, in which case the total restarts from this step.
        /// </summary>
        private void UpdateNewTotalDelta(UInt64 delta)
        {
            NewTotalDelta = TotalDelta + delta;
        }

        private UInt64 GetProgressiveDelta(Int64 oldValue)
        {
            // Floor of the decimal exponent of |oldValue|: 3456 gives 3. For 0 the logarithm is
            // negative infinity, and that exponent goes unused because the core overload takes its
            // zero branch.
            UInt64 absoluteMagnitude = (UInt64)Math.Log10(MathAbsForCompleteLongValueRange(oldValue));

            return GetProgressiveDelta(oldValue, absoluteMagnitude);
        }

        private UInt64 GetProgressiveDelta(Double oldValue, UInt32 decimalPlaces)
        {
            // Converts to last-digit units first, so the exponent matches the delta's units: 12.34
            // with 2 decimal places gives 1234 and exponent 3.
            Int64 scaledValue = (Int64) (oldValue * (UInt64) Math.Pow(10,decimalPlaces));
            UInt64 absoluteMagnitude = (UInt64)Math.Log10(MathAbsForCompleteLongValueRange(scaledValue));
            return GetProgressiveDelta(scaledValue, absoluteMagnitude);
        }

        /// <summary>
        /// With no accumulated total the plain Delta is used. Otherwise the exponent is the smaller
        /// of floor(log10(TotalDelta)) and the value's exponent, possibly lowered by
        /// LimitWhenChangingToZero. Example: Delta 1, TotalDelta 250 and value 3456 give exponents
        /// 2 and 3, so the step is 100; with value 42 it is 10.
        /// </summary>
        private UInt64 GetProgressiveDelta(Int64 oldValue, UInt64 oldValueExponent)
        {
            UInt64 delta = Delta;

            if (TotalDelta > 0)
            {
                UInt64 deltaExponent = (UInt64)Math.Log10(TotalDelta);

                if (oldValue != 0)
                {
                    UInt64 temporaryDeltaExponent = (deltaExponent <= oldValueExponent) ? deltaExponent : oldValueExponent;
                    temporaryDeltaExponent = LimitWhenChangingToZero(oldValue, temporaryDeltaExponent);
                    delta = Delta * (UInt64) Math.Pow(10, temporaryDeltaExponent);
                }
                else
                {
                    // At zero the acceleration restarts: TotalDelta is cleared, so the following
                    // UpdateNewTotalDelta counts from this step only.
                    TotalDelta = 0;
                    delta = Delta;
                }
            }

            return delta;
        }

        /// <summary>
        /// When the step heads toward zero and would drop the value into a lower decade, the
        /// exponent is reduced by one and TotalDelta is cleared, slowing the approach to zero.
        /// Example: Delta 1, value 150 decreasing with exponent 2 gives next value 50 (exponent 1),
        /// so the step becomes 10. An exponent of 0 is never lowered.
        /// </summary>
        private UInt64 LimitWhenChangingToZero(Int64 oldValue, UInt64 deltaExponent)
        {
            UInt64 newDeltaExponent = deltaExponent;
            Int64 nextValue = 0;

            if (IsChangingToZero(oldValue, deltaExponent, ref nextValue))
            {
                UInt64 nextValueExponent = (nextValue != 0) ? (UInt64)Math.Log10(MathAbsForCompleteLongValueRange(nextValue)) : 0;

                if (nextValueExponent < deltaExponent &&
                    deltaExponent > 0)
                {
                    TotalDelta = 0;
                    newDeltaExponent--;
                }
            }

            return newDeltaExponent;
        }

        /// <summary>
        /// True when the direction points toward zero: increasing from a negative value or
        /// decreasing from a positive one. Only then is nextValue set, to oldValue moved by Delta
        /// times ten to the exponent.
        /// </summary>
        private Boolean IsChangingToZero(Int64 oldValue, UInt64 deltaExponent, ref Int64 nextValue)
        {
            Boolean isChangingToZero = false;
            UInt64 delta = Delta * (UInt64)Math.Pow(10, deltaExponent);

            if (SpinDirection.Increase == Direction &&
                oldValue < 0)
            {
                nextValue = oldValue + (Int64) delta;
                isChangingToZero = true;
            }
            else if (SpinDirection.Decrease == Direction &&
                     oldValue > 0)
            {
                nextValue = oldValue - (Int64)delta;
                isChangingToZero = true;
            }

            return isChangingToZero;
        }

        /// <summary>
        /// Math.Abs throws OverflowException for Int64.MinValue, whose magnitude does not fit in
        /// Int64. Int64.MaxValue is returned instead and has the same decimal exponent, 18.
        /// </summary>
        private Int64 MathAbsForCompleteLongValueRange(Int64 inValue)
        {
            if (!inValue.Equals(Int64.MinValue))
            {
                return Math.Abs(inValue);
            }
            else
            {
                return Int64.MaxValue;
            }
        }

        /// <summary>
        /// With useDeltaForFirstClick set and TotalDelta 0, the plain Delta is used. Otherwise the
        /// step is |value * factor| in last-digit units, truncated and raised to at least MinDelta:
        /// value 30 with factor 0.01 gives 0, which is lifted to MinDelta.
        /// </summary>
        private UInt32 CalculateDelta(Double oldValue, Double factor, UInt32 decimalPlaces, Boolean useDeltaForFirstClick)
        {
            UInt32 delta;
            Int64 currentValue = (Int64)(oldValue * Math.Pow(10,decimalPlaces));
            
            if (useDeltaForFirstClick && TotalDelta == 0)
            {
                delta = (UInt32) Delta;
            }
            else
            {
                delta = (UInt32)Math.Abs(currentValue * factor);

                // restrict spin to minimal delta
                if (delta < MinDelta)
                {
                    delta = (UInt32)MinDelta;
                }
            }

            return delta;
        }

        #endregion private methods

    }
}
