/*
 * Looks up a method by name through reflection and wraps it in a delegate of the requested type,
 * matching parameter types exactly against that delegate's signature. The static, instance and
 * extension lookups each search both public and non-public members. They return null when nothing
 * matches instead of throwing. Each found method goes to the CreateDelegate overload that takes a
 * target, with null as the target for static and extension methods.
 */
namespace PlcAccess {
	using System;
	using System.Reflection;
	internal static partial class DelegateBinder {

		public static TDelegate CreateStaticDelegate<TDelegate>(Type type, string methodName) where TDelegate : Delegate {
			Guard2.EnsureNotNull(type, StringResources.GetString(-1445202437), false);
			Guard2.EnsureNotEmpty(methodName, StringResources.GetString(-1445220176));
			BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			System.Collections.Generic.IEnumerable<Type> parameterTypes = GetParameterTypes<TDelegate>();
			MethodInfo method = type.GetMethod(methodName, flags, null, System.Linq.Enumerable.ToArray(parameterTypes), null);
			// Returns default, which is null for a delegate type, so callers must check the
			// result.
			if (method == null) {
				return default(TDelegate);
			}
			return CreateDelegate<TDelegate>(method);
		}

		public static TDelegate CreateInstanceDelegate<TDelegate>(object target, string methodName) where TDelegate : Delegate {
			Guard2.EnsureNotNull(target, StringResources.GetString(-1445220238), false);
			Guard2.EnsureNotEmpty(methodName, StringResources.GetString(-1445220176));
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			System.Collections.Generic.IEnumerable<Type> parameterTypes = GetParameterTypes<TDelegate>();
			MethodInfo method = target.GetType().GetMethod(methodName, flags, null, System.Linq.Enumerable.ToArray(parameterTypes), null);
			if (method == null) {
				return default(TDelegate);
			}
			return CreateDelegate<TDelegate>(target, method);
		}

		public static TDelegate CreateExtensionDelegate<TDelegate>(string methodName) where TDelegate : Delegate {
			Guard2.EnsureNotEmpty(methodName, StringResources.GetString(-1445220176));
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			System.Collections.Generic.IEnumerable<Type> parameterTypes = GetParameterTypes<TDelegate>();
			// The extension form needs at least one parameter, because the first one names the
			// type to search.
			if (!System.Linq.Enumerable.Any(parameterTypes)) {
				throw new ArgumentException(string.Format(StringResources.GetString(-1445202421), typeof(TDelegate)) + StringResources.GetString(-1445202356));
			}
			// The first delegate parameter gives the type to search and the rest form the
			// signature. Instance flags are used, so the method is found as an instance member of
			// that first type.
			MethodInfo method = System.Linq.Enumerable.First(parameterTypes).GetMethod(methodName, flags, null, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(parameterTypes, 1)), null);
			if (method == null) {
				return default(TDelegate);
			}
			return CreateDelegate<TDelegate>(method);
		}

		internal static TDelegate CreateDelegate<TDelegate>(MethodInfo method) where TDelegate : Delegate {
			Guard2.EnsureNotNull(method, StringResources.GetString(-1445202319), false);
			return CreateDelegate<TDelegate>(null, method);
		}

		static System.Collections.Generic.IEnumerable<Type> GetParameterTypes<TDelegate>() where TDelegate : Delegate {
			// Yields the parameter types in declared order. The query is lazy, so each Any, First
			// or ToArray call on it runs the reflection again.
			return System.Linq.Enumerable.Select(System.Linq.Enumerable.Select(typeof(TDelegate).GetMethod(StringResources.GetString(-1445202215)).GetParameters(), (ParameterInfo parameter) => new Pair5<ParameterInfo, Type>(parameter, parameter.ParameterType)), (Pair5<ParameterInfo, Type> pair) => pair.GetSecond());
		}
	}
}
