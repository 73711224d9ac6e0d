using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Classes
{
    /// <summary>
    /// One entry of a trigger selection list: the name the trigger proxy uses and whether it is
    /// the active one.
    /// </summary>
    public class TriggerViewItemModel : ModelBase
    {
        private string _label;
        private bool _isSelected;

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>An entry of the trigger group list.</summary>
    public class TriggerGroupViewItemModel : TriggerViewItemModel
    {
    }

    /// <summary>An entry of the trigger list of the active group.</summary>
    public class TriggerBaseViewItemModel : TriggerViewItemModel
    {
    }

    /// <summary>An entry of the trigger mode list of the active trigger.</summary>
    public class TriggerModeViewItemModel : TriggerViewItemModel
    {
    }
}
