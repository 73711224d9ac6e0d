using System.Collections.Generic;
using CommonNetLib.ChartCtrl;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend
{
    /// <summary>
    /// Contains information about a trigger used for rendering.
    /// </summary>
    public class FixDivTriggerInfo : ModelBase
    {
        // Screenpoint position of trigger arrow
        private ScreenPoint _position;
        /// <summary>
        /// Each setter raises PropertyChanged with the property name even when the value is
        /// unchanged, so the display redraws on every assignment.
        /// </summary>
        private OxyColor _triggerColor;

        private string _name;
        private string _mode;
        /// <summary>
        /// The list itself is shared; changing its items raises no notification, and only assigning
        /// a new list does.
        /// </summary>
        private List<string> _triggerAttributes;

        /// <summary>
        /// Gets or sets Position.
        /// </summary>
        public ScreenPoint Position
        {
            get { return _position; }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets the color which is used for the trigger.
        /// </summary>
        public OxyColor TriggerColor
        {
            get { return _triggerColor; }
            set
            {
                _triggerColor = value;
                OnPropertyChanged("TriggerColor");
            }
        }

        /// <summary>
        /// Gets or sets the name which is rendered nearby arrow.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the mode which is rendered nearby arrow.
        /// </summary>
        public string Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                OnPropertyChanged("Mode");
            }
        }

        /// <summary>
        /// Gets or sets the additional trigger attributes.
        /// </summary>
        public List<string> Attributes
        {
            get { return _triggerAttributes; }
            set
            {
                _triggerAttributes = value;
                OnPropertyChanged("Attributes");
            }
        }
    }
}
