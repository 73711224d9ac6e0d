namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Legend
{
    #region Using

    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using CommonNetLib.Controls.ChartCtrl.BodePlot.Legend;

    #endregion

    /// <summary>
    /// A templated control whose default style is keyed by this type. It exposes the series legend
    /// items and the frequency info for the template to bind to.
    /// </summary>
    public class LegendControl : ContentControl
    {
        #region Static Fields

        /// <summary>
        /// The tracker distance, which is the distance between pointer to the tracker control frame.
        /// </summary>
        public static readonly DependencyProperty DistanceProperty =
            DependencyProperty.Register(
                "Distance",
                typeof(double),
                typeof(LegendControl),
                new PropertyMetadata(14.0));

        /// <summary>
        /// The default collection is created once in the metadata. Each LegendControl replaces it
        /// with its own instance in the constructor.
        /// </summary>
        public static readonly DependencyProperty SerieLegendItemsProperty = DependencyProperty.Register(
            "SerieLegendItems",
            typeof(ObservableCollection<BodeSerieInfo>),
            typeof(LegendControl),
            new PropertyMetadata(new ObservableCollection<BodeSerieInfo>()));

        /// <summary>
        /// Unlike SerieLegendItems, this default instance is shared by every control that leaves
        /// the property unset.
        /// </summary>
        public static readonly DependencyProperty FrequencyBaseInfoProperty = DependencyProperty.Register(
            "FrequencyBaseInfo",
            typeof(BodeFrequencyBaseInfo),
            typeof(LegendControl),
            new PropertyMetadata(new BodeFrequencyBaseInfo()));

        #endregion

        #region Constructors and Destructors

        static LegendControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LegendControl),
                new FrameworkPropertyMetadata(typeof(LegendControl)));
        }

        public LegendControl()
        {
            this.SetCurrentValue(SerieLegendItemsProperty, new ObservableCollection<BodeSerieInfo>());
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Distance.
        /// The default value is 14.
        /// </summary>
        public double Distance
        {
            get
            {
                return (double)this.GetValue(DistanceProperty);
            }

            set
            {
                this.SetValue(DistanceProperty, value);
            }
        }

        public ObservableCollection<BodeSerieInfo> SerieLegendItems
        {
            get => (ObservableCollection<BodeSerieInfo>)GetValue(SerieLegendItemsProperty);
            set => SetValue(SerieLegendItemsProperty, value);
        }

        public BodeFrequencyBaseInfo FrequencyBaseInfo
        {
            get => (BodeFrequencyBaseInfo)GetValue(FrequencyBaseInfoProperty);
            set => SetValue(FrequencyBaseInfoProperty, value);
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.UpdatePositionAndBorder();
        }

        #endregion

        #region Methods

        private void UpdatePositionAndBorder()
        {
            var parent = (FrameworkElement)this;
            while (!(parent is Canvas) && parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs a key string with a ControlTemplate. As DependencyObject properties, both can be set
    /// or bound in XAML.
    /// </summary>
    public class LegendDefinition : DependencyObject
    {
        #region Свойства

        public static readonly DependencyProperty LegendKeyProperty =
            DependencyProperty.Register("LegendKey", typeof(string), typeof(LegendDefinition));

        public string LegendKey
        {
            get { return (string)GetValue(LegendKeyProperty); }
            set { SetValue(LegendKeyProperty, value); }
        }

        #endregion

        #region Свойства

        public static readonly DependencyProperty LegendTemplateProperty =
            DependencyProperty.Register("LegendTemplate", typeof(ControlTemplate), typeof(LegendDefinition));

        public ControlTemplate LegendTemplate
        {
            get { return (ControlTemplate)GetValue(LegendTemplateProperty); }
            set
            {
                SetValue(LegendTemplateProperty, value);
            }
        }

        #endregion
    }
}
