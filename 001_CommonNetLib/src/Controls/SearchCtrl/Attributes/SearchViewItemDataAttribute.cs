using System;

namespace CommonNetLib.Controls.SearchCtrl.Attributes
{
    /// <summary>
    /// Marks a property of a SearchViewItemModel whose value is shown and searched in the list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SearchViewItemDataAttribute : Attribute
    {
    }
}
