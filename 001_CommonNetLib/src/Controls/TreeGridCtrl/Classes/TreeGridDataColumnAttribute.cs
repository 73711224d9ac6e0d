/*
 * Attribute that marks a property as a tree grid column and carries its display settings: format,
 * display name, name, alignments, width strings, and the sort, resize and read-only flags.
 * CanUserSort and CanUserResize default to true through their backing fields, while IsReadOnly
 * defaults to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class TreeGridDataColumnAttribute : System.Attribute
    {
        #region Properties

        public string DisplayFormat { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public string Width { get; set; }
        public string MinWidth { get; set; }

        private bool _canUserSort = true;

        public bool CanUserSort
        {
            get => _canUserSort;
            set => _canUserSort = value;
        }


        private bool _canUserResize = true;

        public bool CanUserResize
        {
            get => _canUserResize;
            set => _canUserResize = value;
        }

        public bool IsReadOnly { get; set; }

        #endregion Properties
    }
}
