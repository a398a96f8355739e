/*
 * Keeps one validation message per property name in a dictionary and exposes the messages through
 * IDataErrorInfo, HasErrors and IsValid. SetError, RemoveError and ClearErrors change that
 * dictionary. When its contents are touched they raise three change notifications whose names come
 * from resource strings. Change and changing notifications go through InvokeSafely, which marshals
 * them to the thread of the optional SynchronizingObject when that object reports InvokeRequired.
 * Subscribing and unsubscribing use lock-free compare-exchange loops, so handlers can be added
 * from any thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

internal abstract partial class NotifyDataErrorBase : Component, IDataErrorInfo, INotifyPropertyChanged, INotifyPropertyChanging
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<string, string> errors;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ISynchronizeInvoke synchronizingObject;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PropertyChangedEventHandler? propertyChanged;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PropertyChangingEventHandler? propertyChanging;

	/// <summary>
	/// The loop combines the handler into the delegate read last and swaps the result in only if no
	/// other thread replaced the field in between. Otherwise it retries with the newer value.
	/// </summary>
	public event PropertyChangedEventHandler? PropertyChanged
	{
		add
		{
			PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
				propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
			}
			while (propertyChangedEventHandler != propertyChangedEventHandler2);
		}
		// Works the same way as add, with Delegate.Remove in place of Combine.
		remove
		{
			PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
				propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
			}
			while (propertyChangedEventHandler != propertyChangedEventHandler2);
		}
	}

	public event PropertyChangingEventHandler? PropertyChanging
	{
		add
		{
			PropertyChangingEventHandler propertyChangingEventHandler = propertyChanging;
			PropertyChangingEventHandler propertyChangingEventHandler2;
			do
			{
				propertyChangingEventHandler2 = propertyChangingEventHandler;
				PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Combine(propertyChangingEventHandler2, value);
				propertyChangingEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanging, value2, propertyChangingEventHandler2);
			}
			while (propertyChangingEventHandler != propertyChangingEventHandler2);
		}
		remove
		{
			PropertyChangingEventHandler propertyChangingEventHandler = propertyChanging;
			PropertyChangingEventHandler propertyChangingEventHandler2;
			do
			{
				propertyChangingEventHandler2 = propertyChangingEventHandler;
				PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Remove(propertyChangingEventHandler2, value);
				propertyChangingEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanging, value2, propertyChangingEventHandler2);
			}
			while (propertyChangingEventHandler != propertyChangingEventHandler2);
		}
	}

	string? IDataErrorInfo.Error
	{
		get
		{
			// Returns the first message in dictionary enumeration order, or null when there are no
			// errors.
			foreach (string value in errors.Values)
			{
				return value;
			}
			return null;
		}
	}

	[Browsable(false)]
	public virtual bool HasErrors => errors.Count != 0;

	[Browsable(false)]
	public bool IsValid => errors.Count == 0;

	[Browsable(true)]
	[DefaultValue(null)]
	public ISynchronizeInvoke SynchronizingObject
	{
		get
		{
			return synchronizingObject;
		}
		set
		{
            synchronizingObject = value;
		}
	}

	string? IDataErrorInfo.this[string columnName]
	{
		get
		{
			// A property without an error yields null. A null columnName makes the dictionary
			// throw.
			if (errors.ContainsKey(columnName))
			{
				return errors[columnName];
			}
			return null;
		}
	}

	protected NotifyDataErrorBase()
	{
		errors = new Dictionary<string, string>();
	}

	protected void RemoveError(string propertyName)
	{
		SetError(propertyName, null, Array.Empty<object>());
	}

	/// <summary>
	/// Notifications are raised only when at least one entry was actually removed.
	/// </summary>
	protected void ClearErrors()
	{
		int count = errors.Count;
		errors.Clear();
		if (errors.Count != count)
		{
			RaisePropertyChanged(ResourceStrings2.GetString(-1955390139));
			RaisePropertyChanged(ResourceStrings2.GetString(-1955390791));
			RaisePropertyChanged(ResourceStrings2.GetString(-1955390807));
		}
	}

	protected void InvokeSafely(Action action)
	{
		// Without a synchronizing object, or when no marshalling is required, the action runs
		// inline on the caller's thread. Otherwise it runs synchronously through Invoke.
		if (synchronizingObject?.InvokeRequired ?? false)
		{
			synchronizingObject.Invoke(action, null);
			return;
		}
		action();
	}

	protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		// The handler is captured before marshalling, so subscriptions made while the call is
		// being marshalled do not affect this raise.
		PropertyChangedRaiser raiser = new();
        raiser.Handler = propertyChanged;
        raiser.Sender = this;
        raiser.Args = e;
		if (raiser.Handler != null)
		{
			InvokeSafely(raiser.Raise);
		}
	}

	protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
	{
		PropertyChangingRaiser raiser = new();
        raiser.Handler = propertyChanging;
        raiser.Sender = this;
        raiser.Args = e;
		if (raiser.Handler != null)
		{
			InvokeSafely(raiser.Raise);
		}
	}

	protected void RaisePropertyChanged(string propertyName)
	{
		OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
	}

	protected void RaisePropertyChanging(string propertyName)
	{
		OnPropertyChanging(new PropertyChangingEventArgs(propertyName));
	}

	/// <summary>
	/// Formatting with args happens only for a non-empty message. A null or empty message removes
	/// an existing entry and is ignored for an absent one. Any call that touches an existing key
	/// counts as a change, so setting the same message twice raises the notifications twice.
	/// </summary>
	protected void SetError(string propertyName, string message, object?[]? args)
	{
		bool changed = false;
		if (!string.IsNullOrEmpty(message))
		{
			message = StringExtensions.FormatInvariant(message, args);
		}
		if (errors.ContainsKey(propertyName))
		{
			if (string.IsNullOrEmpty(message))
			{
				errors.Remove(propertyName);
			}
			else
			{
				errors[propertyName] = message;
			}
			changed = true;
		}
		else if (!string.IsNullOrEmpty(message))
		{
			errors.Add(propertyName, message);
			changed = true;
		}
		if (changed)
		{
			RaisePropertyChanged(ResourceStrings2.GetString(-1955390139));
			RaisePropertyChanged(ResourceStrings2.GetString(-1955390791));
			RaisePropertyChanged(ResourceStrings2.GetString(-1955390807));
		}
	}

    private sealed partial class PropertyChangedRaiser
    {
        /// <summary>
        /// Holds the handler, sender and arguments so that Raise fits the parameterless Action that
        /// InvokeSafely takes.
        /// </summary>
        public PropertyChangedEventHandler Handler;

        public NotifyDataErrorBase Sender;

        public PropertyChangedEventArgs Args;

        public void Raise()
        {
            Handler(Sender, Args);
        }
    }

    private sealed partial class PropertyChangingRaiser
    {
        public PropertyChangingEventHandler Handler;

        public NotifyDataErrorBase Sender;

        public PropertyChangingEventArgs Args;

        public void Raise()
        {
            Handler(Sender, Args);
        }
    }
}
