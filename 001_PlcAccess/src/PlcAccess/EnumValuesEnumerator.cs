/*
 * Enumerates the Value of each field in an EnumValues<T>, reading the field list afresh at each
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PlcAccess
{
	internal sealed class EnumValuesEnumerator<T> : IEnumerator<T>, global::System.IDisposable, IEnumerator where T : new()
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private T current;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private EnumValues<T> values;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private int index;

		public EnumValuesEnumerator(EnumValues<T> values)
		{
			Guard2.EnsureNotNull(values, StringResources.GetString(-1445227687), false);
			this.values = values;
			// Starts before the first field, so MoveNext must be called before Current is read.
			this.index = -1;
		}

		public T Current
		{
			get
			{
				return this.current;
			}
		}

		object global::System.Collections.IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		public EnumValues<T> GetValues()
		{
			return this.values;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Advances first, then checks the bound. For a list of two fields the calls return true at
		/// indexes 0 and 1 and false at 2. Past the end, Current keeps the last value.
		/// </summary>
		public bool MoveNext()
		{
			int next = this.index + 1;
			this.index = next;
			if (next >= this.values.GetFieldList().Count)
			{
				return false;
			}
			this.current = this.values.GetFieldList()[this.index].Value;
			return true;
		}

		/// <summary>
		/// Rewinds the index but leaves Current at its old value.
		/// </summary>
		public void Reset()
		{
			this.index = -1;
		}

		protected void Dispose(bool disposing)
		{
		}
	}
}
