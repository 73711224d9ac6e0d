/*
 * Holds the legend state of one Bode plot series: its title, color, tracker name and tracker
 * visibility. Each setter stores the value and raises PropertyChanged so bound views refresh.
 * Setters that affect another property raise that property's name too.
 */
using System.ComponentModel;
using System.Windows;
using CommonNetLib.ChartCtrl;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Legend
{
   public class BodeSerieInfo : INotifyPropertyChanged
   {
      private string _title = string.Empty;
      private bool _skipInternalPrefix;
      public bool SkipInternalPrefix
      {
         get { return _skipInternalPrefix; }
         set
         {
            _skipInternalPrefix = value;
            // Title is raised as well so bindings that combine Title with this flag re-evaluate.
            NotifyPropertyChanged("Title");
            NotifyPropertyChanged("SkipInternalPrefix");
         }
      }

      public string Title
      {
         get { return _title; }
         set
         {
            _title = value;
            NotifyPropertyChanged("Title");
         }
      }

      private string _trackerName = string.Empty;
      public string TrackerName
      {
         get { return _trackerName; }
         set
         {
            _trackerName = value;
            NotifyPropertyChanged("TrackerName");
            // IsTrackerActive has no field or setter, so this is its only change signal.
            NotifyPropertyChanged("IsTrackerActive");
         }
      }

      public bool IsTrackerActive
      {
         // Any value other than the empty string gives true; "T1" gives true, and so does null.
         get { return (TrackerName != string.Empty); }
      }

      private Visibility _isTrackerVisible = Visibility.Hidden;

      public Visibility IsTrackerVisible
      {
         get { return _isTrackerVisible; }
         set
         {
            _isTrackerVisible = value; 
            NotifyPropertyChanged("IsTrackerVisible");
         }
      }

      private OxyColor _color = OxyColors.Transparent;
      public OxyColor Color
      {
         get { return _color; }
         set
         {
            _color = value; 
            NotifyPropertyChanged("Color");
         }
      }

      private void NotifyPropertyChanged(string propertyName)
      {
         // When no handler is subscribed, nothing is raised.
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      public event PropertyChangedEventHandler PropertyChanged;
   }
}
