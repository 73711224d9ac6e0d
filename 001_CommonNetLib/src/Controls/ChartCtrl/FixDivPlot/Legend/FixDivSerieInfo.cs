using System.ComponentModel;
using CommonNetLib.ChartCtrl;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend
{
    /// <summary>
    /// Legend texts of a series or of the time base: scale and offset per division, tracker value.
    /// </summary>
    public abstract class FixDivLegendInfo : INotifyPropertyChanged
    {
        private string _scale = string.Empty;
        private string _offset = string.Empty;
        private string _trackerName = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Scale
        {
            get { return _scale; }
            set { _scale = value; NotifyPropertyChanged(nameof(Scale)); }
        }

        public string Offset
        {
            get { return _offset; }
            set { _offset = value; NotifyPropertyChanged(nameof(Offset)); }
        }

        public string TrackerName
        {
            get { return _trackerName; }
            set { _trackerName = value; NotifyPropertyChanged(nameof(TrackerName)); }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Legend texts of one series: title, colour, scale and offset per division, tracker value.
    /// Two infos are equal when title, prefix flag and colour agree (the series compares to find a change).
    /// </summary>
    public class FixDivSerieInfo : FixDivLegendInfo
    {
        private string _title = string.Empty;
        private bool _skipInternalPrefix;
        private OxyColor _color = OxyColors.Transparent;
        private bool _isOffsetVisible = true;
        private bool _isScaleVisible = true;

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged(nameof(Title)); }
        }

        public bool SkipInternalPrefix
        {
            get { return _skipInternalPrefix; }
            set
            {
                _skipInternalPrefix = value;
                NotifyPropertyChanged(nameof(Title));
                NotifyPropertyChanged(nameof(SkipInternalPrefix));
            }
        }

        public OxyColor Color
        {
            get { return _color; }
            set { _color = value; NotifyPropertyChanged(nameof(Color)); }
        }

        public bool IsOffsetVisible
        {
            get { return _isOffsetVisible; }
            set { _isOffsetVisible = value; NotifyPropertyChanged(nameof(IsOffsetVisible)); }
        }

        public bool IsScaleVisible
        {
            get { return _isScaleVisible; }
            set { _isScaleVisible = value; NotifyPropertyChanged(nameof(IsScaleVisible)); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as FixDivSerieInfo;
            return other != null && other.Title == Title && other.SkipInternalPrefix == SkipInternalPrefix && Equals(other.Color, Color);
        }

        public override int GetHashCode()
        {
            return (Title ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// Legend texts of the time base: scale and offset per division, tracker time, preceding time.
    /// </summary>
    public class FixDivTimebaseInfo : FixDivLegendInfo
    {
        private string _precedingTimeValue = string.Empty;
        private bool _isTrackerActive;

        public string PrecedingTimeValue
        {
            get { return _precedingTimeValue; }
            set { _precedingTimeValue = value; NotifyPropertyChanged(nameof(PrecedingTimeValue)); }
        }

        public bool IsTrackerActive
        {
            get { return _isTrackerActive; }
            set { _isTrackerActive = value; NotifyPropertyChanged(nameof(IsTrackerActive)); }
        }
    }
}
