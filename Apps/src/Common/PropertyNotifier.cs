using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Apps.Common
{
    /// <summary>
    /// The PropertyNotifier class provides a simple implementation for raising property change notifications,
    /// which can be used to implement the INotifyPropertyChanged interface in other classes.
    /// </summary>
    internal class PropertyNotifier : INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the value of a property and raises the PropertyChanged event if the value has changed.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="storage">Reference to the backing field of the property.</param>
        /// <param name="value">The new value to set.</param>
        /// <param name="propertyName">The name of the property (automatically provided by the compiler).</param>
        /// <returns>True if the property was changed; otherwise, false.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values return false without raising PropertyChanged, so repeated assignments
            // do not refresh bindings. object.Equals is used, so for reference types without an
            // override only the same instance counts as equal.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            // The field is written before the event is raised, so handlers read the new value.
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises the PropertyChanged event for a specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property (automatically provided by the compiler).</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Event triggered when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
