/*
 * Holds a minimum and maximum value as text, plus a tracker name and an active flag. Every setter
 * raises PropertyChanged with its property's name, even when the value is unchanged, so bound
 * views can refresh.
 */
using System;
using System.ComponentModel;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Legend
{
    public class BodeFrequencyBaseInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// The values are stored as strings, so any number formatting happens before assignment.
        /// They start as null.
        /// </summary>
        private string _minValue, _maxValue, _trackerName;
        private bool _trackerActive;

        public string MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
                NotifyPropertyChanged("MinValue");
            }
        }
        public string MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
                NotifyPropertyChanged("MaxValue");
            }
        }
        public string TrackerName
        {
            get
            {
                return _trackerName;
            }
            set
            {
                _trackerName = value;
                NotifyPropertyChanged("TrackerName");
            }
        }

        public bool IsTrackerActive
        {
            get
            {
                return _trackerActive;
            }
            set
            {
                _trackerActive = value;
                NotifyPropertyChanged("IsTrackerActive");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nothing is raised when no handler is subscribed. Each name passed must exactly match its
        /// property's name, or listeners filtering on that name miss the change.
        /// </summary>
        void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
