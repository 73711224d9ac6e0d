using System;
using System.Windows;
using System.Windows.Media;

namespace CommonNetLib.Common
{
    public static class GenericUtils
    {
        /// <summary>
        /// The nearest ancestor of type T in the visual tree, or null.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// The first descendant of type T, depth first, or null.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                Visual child = VisualTreeHelper.GetChild(parent, i) as Visual;
                T result = child as T ?? (child == null ? null : GetVisualChild<T>(child));
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public static bool IsNumeric(this object value)
        {
            return value != null && IsNumericType(value.GetType());
        }

        /// <summary>
        /// True for the integer and floating point types and decimal; enums are not numeric.
        /// </summary>
        public static bool IsNumericType(Type type)
        {
            TypeCode typeCode = Type.GetTypeCode(type);
            return !type.IsEnum && typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal;
        }
    }
}
