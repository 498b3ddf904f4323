using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;
using System.Threading;

namespace Lobster.Components
{
    /// <summary>
    /// Implements INotifyPropertyChanged and provides a synchonization context.
    /// </summary>
    public class ChangeNotifyingObject : INotifyPropertyChanged
    {

        /// <summary>
        /// Context on which PropertyChanged is raised.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>
        /// Backing delegate for PropertyChanged, changed only through the lock-free loops below.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        #region INotifyPropertyChanged Members
        /// <summary>
        /// 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler original, wanted, obtained = this.propertyChanged;

                // Retries until no other thread changed the delegate between the read and the
                // swap, each time from the delegate that thread left, so concurrent subscribes are
                // not lost.
                do
                {
                    original = obtained;
                    wanted = (PropertyChangedEventHandler)
                    Delegate.Combine(original, value);
                    obtained = Interlocked.CompareExchange(ref this.propertyChanged, wanted, original);
                } while (obtained != original);
            }
            remove
            {
                PropertyChangedEventHandler original, wanted, obtained = this.propertyChanged;

                // Same compare-and-swap retry as add, for unsubscribing.
                do
                {
                    original = obtained;
                    wanted = (PropertyChangedEventHandler)
                    Delegate.Remove(original, value);
                    obtained = Interlocked.CompareExchange(ref this.propertyChanged, wanted, original);
                } while (obtained != original);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // Reads the delegate once so a concurrent unsubscribe cannot null it between the check
            // and the call.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null && 0 < handler.GetInvocationList().Length)
            {
                // Raised inline when no context is set or the caller is already on it; otherwise
                // posted to run there later.
                if (SynchronizationContext == null ||
                    SynchronizationContext == SynchronizationContext.Current)
                {
                    PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                    handler(this, e);
                }
                else
                {
                    // Posting does not wait, so handlers may run after this method returns, and
                    // the captured handler list is the one read above.
                    SynchronizationContext.Post(delegate
                    {
                        PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                        handler(this, e);
                    }, null);
                }
            }
        }
        #endregion

        #region Debugging Aides

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. Calls to
        /// this method are removed in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                // Only runs in DEBUG builds because of the Conditional attribute.
                throw new ArgumentException(propertyName);
            }
        }
        #endregion // Debugging Aides
    }
}
