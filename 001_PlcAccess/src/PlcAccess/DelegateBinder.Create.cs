namespace PlcAccess {
	using System;
	using System.Reflection;
	internal static partial class DelegateBinder {

		/// <summary>
		/// Binds the method to the target (null for a static method) as a delegate of the requested
		/// type; the lookups above hand every method they find to this overload.
		/// </summary>
		internal static TDelegate CreateDelegate<TDelegate>(object target, MethodInfo method) where TDelegate : Delegate {
			Guard2.EnsureNotNull(method, StringResources.GetString(-1445202319), false);
			return (TDelegate)Delegate.CreateDelegate(typeof(TDelegate), target, method);
		}
	}
}
