/*
 * One-way binding converter that reports whether a value has at least one element, returning one
 * of two configurable booleans. Null and values that are not enumerable count as empty.
 */
using System;
using System.Windows.Data;
using System.Collections;

namespace SearchForWorkitemsChanges
{
    [ValueConversion(typeof(IEnumerable), typeof(bool))]
    class IEnumerableToBoolConverter : IValueConverter
    {
        /// <summary>
        /// By default a non-empty collection gives true; swapping the two property values inverts
        /// the result.
        /// </summary>
        public IEnumerableToBoolConverter()
        {
            this.HasItemsValue = true;
            this.HasNoItemsValue = false;
        }

        public bool HasItemsValue
        {
            get;set;
        }

        public bool HasNoItemsValue
        {
            get; set;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return this.HasNoItemsValue;
            }
            if (value is IEnumerable)
            {
                var enumerator = ((IEnumerable)value).GetEnumerator();
                // Only the first element is requested, so a long or lazy sequence is not walked in
                // full.
                if (enumerator.MoveNext())
                {
                    return this.HasItemsValue;
                }
            }
            return this.HasNoItemsValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
