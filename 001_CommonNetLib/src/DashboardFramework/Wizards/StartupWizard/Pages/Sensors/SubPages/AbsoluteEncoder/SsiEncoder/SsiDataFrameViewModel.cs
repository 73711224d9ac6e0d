/*
 * Turns the bit counts of an SSI data frame's segments into display widths. The segments are
 * leading special bits, multi-turn data, single-turn data and trailing special bits, with a
 * position part inside each turn segment. Setting a bit count calls RecalculateSpecialBitsWidth or
 * RecalculateTurnBitsWidth. These assign the width properties through their setters, and each
 * setter clamps the value to the Min/Max constants, raises its own change notification and then
 * calls UpdateDependentProperties. Read-only widths and bit counts are computed on each get from
 * the stored widths and counts, so they are never out of step with them.
 */
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    public class SsiDataFrameViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Lower clamp bounds for the width setters. For the special-bit and turn-data widths the
        /// Min and Max are equal, so those widths always end up 90 and 108. Only the two position
        /// widths can vary, between 32 and 76.
        /// </summary>
        public const double MinSpecialBitsLeadingWidth = 90;
        public const double MinMultiTurnDataBitsWidth = 108;
        public const double MinSingleTurnDataBitsWidth = 108;
        public const double MinSpecialBitsTrailingWidth = 90;
        public const double MinMultiTurnPositionBitsWidth = 32;
        public const double MinSingleTurnPositionBitsWidth = 32;

        public const double MaxSpecialBitsLeadingWidth = 90;
        public const double MaxMultiTurnDataBitsWidth = 108;
        public const double MaxSingleTurnDataBitsWidth = 108;
        public const double MaxSpecialBitsTrailingWidth = 90;
        public const double MaxMultiTurnPositionBitsWidth = 76;
        public const double MaxSingleTurnPositionBitsWidth = 76;

        #endregion

        #region Members

        /// <summary>
        /// Bit counts start at zero except the single-turn ones, which default to 12 each.
        /// </summary>
        private int _specialBitsLeading = 0;
        private int _multiTurnDataBits = 0;
        private int _multiTurnPositionBits = 0;
        private int _specialBitsTrailing = 0;

        /// <summary>
        /// Widths start at their minimums, but the constructor recalculates the turn widths
        /// straight away.
        /// </summary>
        private double _specialBitsLeadingWidth = MinSpecialBitsLeadingWidth;
        private double _multiTurnDataBitsWidth = MinMultiTurnDataBitsWidth;
        private double _multiTurnPositionBitsWidth = MinMultiTurnPositionBitsWidth;
        private double _singleTurnPositionBitsWidth = MinSingleTurnPositionBitsWidth;
        private double _singleTurnDataBitsWidth = MinSingleTurnDataBitsWidth;
        private double _specialBitsTrailingWidth = MinSpecialBitsTrailingWidth;

        private int _singleTurnPositionBits = 12;
        private int _singleTurnDataBits = 12;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Trace with the defaults: multi-turn data 0*3=0 is clamped to 108. The scale stays 0.5,
        /// so the position width is 54. Single-turn 12*3=36 is clamped to 108, the scale is
        /// 12/12=1, and 108 is clamped to 76. The special widths keep 90 without recalculation.
        /// </summary>
        public SsiDataFrameViewModel()
        {
            RecalculateTurnBitsWidth();
        }

        #endregion

        #region Properties
        public int MinPositionBitsWidth => 100;
        /// <summary>
        /// Width units per special bit, used by RecalculateSpecialBitsWidth.
        /// </summary>
        public int ScaleSpecialBits => 5;
        /// <summary>
        /// Width units per turn bit, used by RecalculateTurnBitsWidth.
        /// </summary>
        public int ScaleTurnBits => 3;
        public double SpecialBitsLeadingWidth
        {
            get { return _specialBitsLeadingWidth; }
            // Each of these width setters stores, clamps, notifies and then raises the
            // derived-width notifications. There is no equality check, so every assignment raises
            // events even when the value is unchanged.
            set
            {
                _specialBitsLeadingWidth = value;

                // Because min and max are both 90, any input ends here or below at 90. For example
                // 4 bits * 5 = 20 becomes 90.
                if (_specialBitsLeadingWidth < MinSpecialBitsLeadingWidth)
                {
                    _specialBitsLeadingWidth = MinSpecialBitsLeadingWidth;
                }

                if (_specialBitsLeadingWidth > MaxSpecialBitsLeadingWidth)
                {
                    _specialBitsLeadingWidth = MaxSpecialBitsLeadingWidth;
                }


                OnPropertyChanged("SpecialBitsLeadingWidth");

                UpdateDependentProperties();
            }
        }
        public double MultiTurnDataBitsWidth
        {
            get { return _multiTurnDataBitsWidth; }
            set
            {
                _multiTurnDataBitsWidth = value;

                if (_multiTurnDataBitsWidth < MinMultiTurnDataBitsWidth)
                {
                    _multiTurnDataBitsWidth = MinMultiTurnDataBitsWidth;
                }

                if (_multiTurnDataBitsWidth > MaxMultiTurnDataBitsWidth)
                {
                    _multiTurnDataBitsWidth = MaxMultiTurnDataBitsWidth;
                }


                OnPropertyChanged("MultiTurnDataBitsWidth");

                UpdateDependentProperties();
            }
        }
        /// <summary>
        /// Part of the multi-turn data segment left after its position part, floored at 0. With the
        /// defaults it is 108 - 54 = 54.
        /// </summary>
        public double MultiTurnDataDataBitsWidth
        {
            get
            {
                double width = MultiTurnDataBitsWidth - MultiTurnPositionBitsWidth;
                if (width < 0)
                    width = 0;

                return width;
            }
        }
        public double MultiTurnPositionBitsWidth
        {
            get { return _multiTurnPositionBitsWidth; }
            // Clamped to 32..76. For example a computed 108 becomes 76 and 20 becomes 32.
            set
            {

                _multiTurnPositionBitsWidth = value;

                if (_multiTurnPositionBitsWidth < MinMultiTurnPositionBitsWidth)
                {
                    _multiTurnPositionBitsWidth = MinMultiTurnPositionBitsWidth;
                }

                if (_multiTurnPositionBitsWidth > MaxMultiTurnPositionBitsWidth)
                {
                    _multiTurnPositionBitsWidth = MaxMultiTurnPositionBitsWidth;
                }


                OnPropertyChanged("MultiTurnPositionBitsWidth");

                UpdateDependentProperties();
            }
        }
        public double SingleTurnPositionBitsWidth
        {
            get { return _singleTurnPositionBitsWidth; }
            set
            {
                _singleTurnPositionBitsWidth = value;

                if (_singleTurnPositionBitsWidth < MinSingleTurnPositionBitsWidth)
                {
                    _singleTurnPositionBitsWidth = MinSingleTurnPositionBitsWidth;
                }

                if (_singleTurnPositionBitsWidth > MaxSingleTurnPositionBitsWidth)
                {
                    _singleTurnPositionBitsWidth = MaxSingleTurnPositionBitsWidth;
                }


                OnPropertyChanged("SingleTurnPositionBitsWidth");

                UpdateDependentProperties();
            }
        }
        public double SingleTurnDataBitsWidth
        {
            get { return _singleTurnDataBitsWidth; }
            set
            {
                _singleTurnDataBitsWidth = value;

                if (_singleTurnDataBitsWidth < MinSingleTurnDataBitsWidth)
                {
                    _singleTurnDataBitsWidth = MinSingleTurnDataBitsWidth;
                }

                if (_singleTurnDataBitsWidth > MaxSingleTurnDataBitsWidth)
                {
                    _singleTurnDataBitsWidth = MaxSingleTurnDataBitsWidth;
                }

                OnPropertyChanged("SingleTurnDataBitsWidth");

                UpdateDependentProperties();
            }
        }
        /// <summary>
        /// Single-turn counterpart of MultiTurnDataDataBitsWidth. With the defaults it is 108 - 76
        /// = 32.
        /// </summary>
        public double SingleTurnDataDataBitsWidth
        {
            get
            {
                double width = SingleTurnDataBitsWidth - SingleTurnPositionBitsWidth;
                if (width < 0)
                    width = 0;

                return width;
            }
        }
        public double SpecialBitsTrailingWidth
        {
            get { return _specialBitsTrailingWidth; }
            set
            {
                _specialBitsTrailingWidth = value;

                if (_specialBitsTrailingWidth < MinSpecialBitsTrailingWidth)
                {
                    _specialBitsTrailingWidth = MinSpecialBitsTrailingWidth;
                }

                if (_specialBitsTrailingWidth > MaxSpecialBitsTrailingWidth)
                {
                    _specialBitsTrailingWidth = MaxSpecialBitsTrailingWidth;
                }


                OnPropertyChanged("SpecialBitsTrailingWidth");

                UpdateDependentProperties();
            }
        }
        /// <summary>
        /// Total of the four outer segments. With the current constants each term is pinned, giving
        /// 90+108+108+90 = 396.
        /// </summary>
        public double DataFrameWidth
        {
            get
            {
                double width = SpecialBitsLeadingWidth + 
                                  MultiTurnDataBitsWidth + 
                                   SingleTurnDataBitsWidth + 
                                   SpecialBitsTrailingWidth;

                return width;
            }
        }
        public double PositionBitsWidth
        {
            get
            {
                double width = SingleTurnPositionBitsWidth + MultiTurnPositionBitsWidth;

                return width;
            }
        }
        public double PositionDataBitsWidth
        {
            get
            {
                // Combined position width plus one unit.
                double width = SingleTurnPositionBitsWidth + MultiTurnPositionBitsWidth + 1;

                return width;
            }
        }

        /// <summary>
        /// Horizontal start of the position part: leading segment plus the multi-turn data segment
        /// minus its position part, plus one. With the defaults it is 90+108-54+1 = 145.
        /// </summary>
        public double PositionBitsOffsetWidth
        {
            get
            {
                double width = SpecialBitsLeadingWidth + 
                                  MultiTurnDataBitsWidth -
                                  MultiTurnPositionBitsWidth + 1;

                return width;
            }
        }

        public int SpecialBitsLeading
        {
            get
            {
                return _specialBitsLeading;
            }
            set
            {
                // Stored first because RecalculateSpecialBitsWidth reads the property back. It
                // recomputes both the leading and trailing widths.
                _specialBitsLeading = value;

                // SpecialBitsLeadingWidth
                RecalculateSpecialBitsWidth();

                OnPropertyChanged("SpecialBitsLeading");
            }
        }
        public int MultiTurnDataBits
        {
            get
            {
                return _multiTurnDataBits;
            }
            set
            {
                // Stored before recalculating, because RecalculateTurnBitsWidth reads
                // MultiTurnDataDataBits, which is derived from this field.
                _multiTurnDataBits = value;

                // MultiTurnDataBitsWidth
                RecalculateTurnBitsWidth();

                OnPropertyChanged("MultiTurnDataBits");
                OnPropertyChanged("MultiTurnDataDataBits");

            }
        }

        /// <summary>
        /// Multi-turn data bits outside the position bits, floored at 0. For example 16 data and 12
        /// position bits give 4, and 8 data with 12 position bits give 0.
        /// </summary>
        public int MultiTurnDataDataBits
        {
            get
            {
                int bits = MultiTurnDataBits - MultiTurnPositionBits;

                if (bits < 0)
                    bits = 0;

                return bits;

            }
        }
        public int MultiTurnPositionBits
        {
            get
            {
                return _multiTurnPositionBits;
            }
            set
            {
                // Feeds both the scale ratio and MultiTurnDataDataBits. That is why the two
                // derived counts are notified below as well as this property.
                _multiTurnPositionBits = value;

                // MultiTurnPositionBitsWidth
                //      MultiTurnDataBitsWidth
                RecalculateTurnBitsWidth();

                OnPropertyChanged("MultiTurnPositionBits");

                OnPropertyChanged("PositionDataBits");
                OnPropertyChanged("MultiTurnDataDataBits");
            }
        }    
        public int SingleTurnPositionBits
        {
            get
            {
                return _singleTurnPositionBits;
            }
            set
            {
                // Changes the single-turn scale ratio, so PositionDataBits and
                // SingleTurnDataDataBits are notified along with it.
                _singleTurnPositionBits = value;

                // SingleTurnPositionBitsWidth
                //      SingleTurnDataBitsWidth
                RecalculateTurnBitsWidth();

                OnPropertyChanged("SingleTurnPositionBits");

                OnPropertyChanged("PositionDataBits");
                OnPropertyChanged("SingleTurnDataDataBits");
            }
        }
        public int SingleTurnDataBits
        {
            get
            {
                return _singleTurnDataBits;
            }
            set
            {
                // Stored before recalculating, because RecalculateTurnBitsWidth multiplies this
                // value by ScaleTurnBits.
                _singleTurnDataBits = value;

                // SingleTurnDataBitsWidth
                RecalculateTurnBitsWidth();

                OnPropertyChanged("SingleTurnDataBits");

                OnPropertyChanged("SingleTurnDataDataBits");
            }
        }
        public int SingleTurnDataDataBits
        {
            get
            {
                // Floored at 0, for example 10 data and 12 position bits give 0.
                int bits = SingleTurnDataBits - SingleTurnPositionBits;

                if (bits < 0)
                    bits = 0;

                return bits;
            }
        }
        public int SpecialBitsTrailing
        {
            get
            {
                return _specialBitsTrailing;
            }
            set
            {
                _specialBitsTrailing = value;

                // SpecialBitsTrailingWidth
                RecalculateSpecialBitsWidth();

                OnPropertyChanged("SpecialBitsTrailing");
            }
        }
        public int PositionDataBits
        {
            // Total position bits of both turns. The setters of either position count notify it.
            get { return SingleTurnPositionBits + MultiTurnPositionBits; }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Raises change notifications for the computed widths that depend on the stored ones.
        /// Every width setter calls it, so one bit-count change fires it once per width assigned.
        /// </summary>
        private void UpdateDependentProperties()
        {
            OnPropertyChanged("PositionBitsOffsetWidth");
            OnPropertyChanged("PositionDataBitsWidth");
            OnPropertyChanged("PositionBitsWidth");
            OnPropertyChanged("SingleTurnDataDataBitsWidth");
            OnPropertyChanged("MultiTurnDataDataBitsWidth");

        }

        /// <summary>
        /// Both widths are recomputed whichever count changed. For example 3 leading bits give 15,
        /// which is clamped to 90.
        /// </summary>
        private void RecalculateSpecialBitsWidth()
        {
            // SpecialBitsLeadingWidth
            SpecialBitsLeadingWidth = SpecialBitsLeading*ScaleSpecialBits;

            // SpecialBitsTrailingWidth
            SpecialBitsTrailingWidth = SpecialBitsTrailing*ScaleSpecialBits;
        }

        /// <summary>
        /// Data widths are assigned before position widths, because each position width is the
        /// clamped data width times the ratio of position bits to data bits. Example: 16 multi-turn
        /// data bits and 4 position bits give 12*3=36, clamped to 108. The scale is 4/16=0.25,
        /// giving 27, clamped to 32.
        /// </summary>
        private void RecalculateTurnBitsWidth()
        {
           
            // Fallback ratio used when the data bit count is 0, so no division by zero happens.
            double scale = 0.5;         
            // Multi-turn data width comes from MultiTurnDataDataBits (data minus position), while
            // the single-turn width below uses SingleTurnDataBits directly.
            MultiTurnDataBitsWidth = MultiTurnDataDataBits*ScaleTurnBits;

            SingleTurnDataBitsWidth = SingleTurnDataBits* ScaleTurnBits;

            if (MultiTurnDataBits > 0)
            {
                scale = (double) MultiTurnPositionBits/MultiTurnDataBits;
            }

            // Reads back the already-clamped data width. The int cast truncates, for example 108 *
            // 5/12 = 45.
            MultiTurnPositionBitsWidth = (int)(MultiTurnDataBitsWidth*scale);



            // Reset so the single-turn calculation does not reuse the multi-turn ratio.
            scale = 0.5;
        
            if (SingleTurnDataBits > 0)
            {
                scale = (double)SingleTurnPositionBits / SingleTurnDataBits;
            }

            // Same truncation and clamping to 32..76. For example 8 position bits of 12 give
            // 108*0.667, which truncates to 72.
            SingleTurnPositionBitsWidth = (int) (SingleTurnDataBitsWidth*scale);
        }
 
        #endregion
    }
}
