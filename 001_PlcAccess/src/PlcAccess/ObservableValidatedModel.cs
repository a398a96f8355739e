/*
 * Keeps per-property validation messages in a dictionary, exposes them through IDataErrorInfo, and
 * raises PropertyChanging and PropertyChanged notifications for subclasses. Handlers are added and
 * removed without locks by a compare-exchange loop. Raising an event takes a snapshot of the
 * delegate and runs it through RunSynchronized, which marshals the call onto SynchronizingObject
 * when that object reports InvokeRequired. Subclasses record or clear messages with SetError,
 * ClearError and ClearAllErrors. Only a real change to the dictionary raises PropertyChanged, and
 * HasErrors, IsValid, Error and the indexer all read the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace PlcAccess
{
    /// <summary>
    ///   Encapsulates an object spawning and broadcasting change notifications.
    /// </summary>
    ///
    internal abstract class ObservableValidatedModel : Component,
        IDataErrorInfo,
        INotifyPropertyChanged,
        INotifyPropertyChanging
    {
        /// <summary>
        /// Maps a property name to its formatted validation message. A key is present only while
        /// its message is non-empty, so Count is the number of properties currently in error.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, string> validations;

        /// <summary>
        /// When set, handlers are delivered through this object's Invoke whenever it reports
        /// InvokeRequired. When it is null, handlers run on the thread that raises the event.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISynchronizeInvoke synchronizingObject;

        /// <summary>
        /// Backing delegate for PropertyChanged. The custom add and remove accessors replace it
        /// atomically.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Backing delegate for PropertyChanging, updated the same way as the PropertyChanged
        /// field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        protected ObservableValidatedModel()
            : base()
        {
            // Created once here, so every later lookup and mutation can rely on a non-null
            // dictionary.
            this.validations = new Dictionary<string, string>();
        }

        /// <summary>
        ///   Raised when a property value in this object has changed.
        /// </summary>
        ///
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Retries until no other thread has replaced the field between the read and the swap.
            // CompareExchange stores the combined delegate only if the field still holds the
            // snapshot; otherwise it returns the newer value, which becomes the next snapshot.
            add
            {
                PropertyChangedEventHandler handler;
                var propertyChanged = this._propertyChanged;
                do
                {
                    handler = propertyChanged;
                    var handler2 = (PropertyChangedEventHandler)Delegate.Combine(
                        handler, value);
                    // Returns the value the field held before the attempt. If that equals handler,
                    // the combined delegate was stored and the loop ends.
                    propertyChanged = Interlocked.CompareExchange(
                        ref this._propertyChanged, handler2, handler);
                } while ((object)propertyChanged != (object)handler);
            }
            // Uses the same retry loop as add, with Delegate.Remove. Removing a handler that was
            // never added leaves the list unchanged, and removing the last handler leaves the
            // field null.
            remove
            {
                PropertyChangedEventHandler handler;
                var propertyChanged = this._propertyChanged;
                do
                {
                    handler = propertyChanged;
                    var handler2 = (PropertyChangedEventHandler)Delegate.Remove(
                        handler, value);
                    propertyChanged = Interlocked.CompareExchange(
                        ref this._propertyChanged, handler2, handler);
                } while ((object)propertyChanged != (object)handler);
            }
        }

        /// <summary>
        ///   Raised when a property value in this object is about to change.
        /// </summary>
        ///
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Mirrors the PropertyChanged accessors for the changing event.
            add
            {
                PropertyChangingEventHandler handler;
                var propertyChanging = this._propertyChanging;
                do
                {
                    handler = propertyChanging;
                    var handler2 = (PropertyChangingEventHandler)Delegate.Combine(
                        handler, value);
                    propertyChanging = Interlocked.CompareExchange(
                        ref this._propertyChanging, handler2, handler);
                } while ((object)propertyChanging != (object)handler);
            }
            remove
            {
                PropertyChangingEventHandler handler;
                var propertyChanging = this._propertyChanging;
                do
                {
                    handler = propertyChanging;
                    var handler2 = (PropertyChangingEventHandler)Delegate.Remove(
                        handler, value);
                    propertyChanging = Interlocked.CompareExchange(
                        ref this._propertyChanging, handler2, handler);
                } while ((object)propertyChanging != (object)handler);
            }
        }

        /// <summary>
        /// Reports only the first message in dictionary enumeration order, or null when no property
        /// is in error. The other messages are reachable only through the indexer.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                foreach (var message in this.validations.Values)
                    return message;

                return null;
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this object has pending validation errors.
        /// </summary>
        ///
        [Browsable(false)]
        public virtual bool HasErrors
        {
            get
            {
                return this.validations.Count > 0;
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this object has no pending validation errors.
        /// </summary>
        ///
        [Browsable(false)]
        public bool IsValid
        {
            get
            {
                return this.validations.Count == 0;
            }
        }

        /// <summary>
        ///   Gets or sets the <see cref="T:System.ComponentModel.ISynchronizeInvoke" />
        ///   object to use for marshaling events.
        /// </summary>
        ///
        [Browsable(true)]
        [DefaultValue(null)]
        public ISynchronizeInvoke SynchronizingObject
        {
            get
            {
                return this.synchronizingObject;
            }
            set
            {
                this.synchronizingObject = value;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when a name has no message. A null columnName makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                if (this.validations.ContainsKey(columnName))
                    return this.validations[columnName];
                else
                    return null;
            }
        }

        /// <summary>
        ///   Resets any validation associated with the specified column name.
        /// </summary>
        ///
        /// <param name="propertyName">The name for which validation messages
        /// should be unassociated.</param>
        ///
        protected void ClearError(string propertyName)
        {
            this.SetError(propertyName, null);
        }

        /// <summary>
        ///   Resets any validation for this object.
        /// </summary>
        ///
        protected void ClearAllErrors()
        {
            // Comparing the count before and after Clear means PropertyChanged is raised only when
            // there were errors to remove, so clearing an empty set raises nothing. The same three
            // property names that SetError signals are signalled here.
            var count = this.validations.Count;
            this.validations.Clear();
            if (this.validations.Count != count)
            {
                this.RaisePropertyChanged(StringResources.GetString(-1445227618));
                this.RaisePropertyChanged(StringResources.GetString(-1445227614));
                this.RaisePropertyChanged(StringResources.GetString(-1445227598));
            }
        }

        /// <summary>
        ///   Gets the validation associated with the specified column name.
        /// </summary>
        ///
        /// <param name="columnName">The name for which to retrieve the validation message.</param>
        ///
        /// <returns>The validation message associated with the specified column, or
        /// <see langword="null"/>, if there is no validation message.</returns>
        ///
        protected string GetError(string columnName)
        {
            // Routes through the explicit interface indexer, so a name without a message yields
            // null.
            return ((IDataErrorInfo)this)[columnName];
        }

        /// <summary>
        ///   Invokes the specified <paramref name="method"/>, using
        ///   <see cref="SynchronizingObject"/> if it is not <see langword="null"/>
        ///   and requires it.
        /// </summary>
        ///
        protected void RunSynchronized(Action method)
        {
            // With no synchronizing object, or one already on the right thread, the method runs
            // directly. Otherwise ISynchronizeInvoke.Invoke blocks until the target thread has run
            // it.
            if (this.synchronizingObject?.InvokeRequired ?? false)
                this.synchronizingObject.Invoke(method, null);
            else
                method();
        }

        /// <summary>
        ///   Raises the PropertyChanged event.
        /// </summary>
        ///
        /// <param name="e">
        ///   A <see cref="T:System.ComponentModel.PropertyChangedEventArgs"/>
        ///   describing property that raised the event.</param>
        ///
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the field to a local means the delegate cannot become null between the check
            // and the call. A handler removed on another thread after this read is still called
            // this once.
            var changed = this._propertyChanged;
            if (changed != null)
                this.RunSynchronized(() => changed(this, e));
        }

        /// <summary>
        ///   Raises the PropertyChanging event.
        /// </summary>
        /// <param name="e">
        ///   A <see cref="T:System.ComponentModel.PropertyChangingEventArgs"/>
        ///   describing property that is about to change.</param>
        ///
        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            // Uses the same snapshot-then-invoke pattern as OnPropertyChanged.
            var changing = this._propertyChanging;
            if (changing != null)
                this.RunSynchronized(() => changing(this, e));
        }

        /// <summary>
        ///   Signals a change in the specified property.
        /// </summary>
        ///
        /// <param name="propertyName">The name of the property
        /// that changed.</param>
        ///
        protected void RaisePropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///   Signals that a change in the specified property is about to take place.
        /// </summary>
        ///
        /// <param name="propertyName">The name of the property
        /// that is about to change.</param>
        ///
        protected void RaisePropertyChanging(string propertyName)
        {
            this.OnPropertyChanging(new PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        ///   Associates a validation with the specified column name.
        /// </summary>
        ///
        /// <param name="propertyName">The name of the column with which to associate
        /// the validation message.</param>
        ///
        /// <param name="message">The validation message to associate with the
        /// specified column, or <see langword="null"/> to remove the validation
        /// errors associated with the specified column.</param>
        ///
        /// <param name="arguments">A collection of <see cref="T:System.Object"/> instances
        /// to format using the validation message.</param>
        ///
        protected void SetError(string propertyName, string message, params object[] arguments)
        {
            // Set only when the dictionary is actually modified, so the notifications below fire
            // on real changes alone.
            var changed = false;

            // A null or empty message skips formatting and means removal below. For example, a
            // first SetError with a message adds the key. A second call with another message
            // overwrites it. A later call with null removes it. A null for a name never added
            // changes nothing and raises nothing.
            if (!string.IsNullOrEmpty(message))
                message = StringExtensions.FormatInvariant(message, arguments);

            // An existing key always counts as a change, so setting the same text again still
            // raises the notifications.
            if (this.validations.ContainsKey(propertyName))
            {
                if (string.IsNullOrEmpty(message))
                    this.validations.Remove(propertyName);
                else
                    this.validations[propertyName] = message;
                changed = true;
            }
            else if (!string.IsNullOrEmpty(message))
            {
                this.validations.Add(propertyName, message);
                changed = true;
            }

            // After any change, three property names taken from the resource table are announced
            // one after another.
            if (changed)
            {
                this.RaisePropertyChanged(StringResources.GetString(-1445227618));
                this.RaisePropertyChanged(StringResources.GetString(-1445227614));
                this.RaisePropertyChanged(StringResources.GetString(-1445227598));
            }
        }
    }
}
