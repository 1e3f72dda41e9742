using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace SearchForWorkitemsChanges
{
    /// <summary>
    /// MVVM base class for the property changes notification.
    /// The type T is the type for the implementing view model.
    /// </summary>
    internal class VmBase<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a change notification indicating that a property value has changed.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="propertySelector">The property selector (expressed within lambda format).</param>
        protected void NotifyPropertyChanged<TValue>(Expression<Func<T, TValue>> propertySelector)
        {
            // With no subscribers there is nothing to tell, so the expression is not even
            // inspected.
            if (null == this.PropertyChanged)
            {
                return;
            }

            // Only a plain member access such as vm => vm.Title yields a name, here "Title"; any
            // other lambda body raises nothing.
            var memberExpression = propertySelector.Body as MemberExpression;
            if (null == memberExpression)
            {
                return;
            }

            this.PropertyChanged(this, new PropertyChangedEventArgs(memberExpression.Member.Name));
        }
    }
}
