/*
 * Holds one licence engine for the scripting bridge, exposes its state and checks as static calls,
 * and wraps library objects so scripts reach their properties, methods and events by name through
 * reflection. The engine is built once, on first use of Licenser. Each MatLabObject calls
 * Licenser.Validate when it is created and again before every property access, method call or
 * event change. The Fail checks are Conditional on DEBUG, so calls to them vanish from callers
 * compiled without that symbol, while the Throw checks always run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using PlcAccess;

namespace WelveTia.Advanced.MatLab
{
    using LicenseExtensions = PlcAccess.LicenseExtensions;
    using LicenseInfo2 = PlcAccess.LicenseInfo2;

    /// <summary>
    /// Licenser.
    /// </summary>
    public static class Licenser
    {
        /// <summary>
        /// Created by CreateLicense during static initialization and shared by every query, check
        /// and Validate call; hidden from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PlcEngine License = CreateLicense();

        /// <summary>
        /// GetExpiryDate.
        /// </summary>
        public static string GetExpiryDate()
        {
            // A missing expiry date is reported as null; otherwise the date is formatted with the
            // current UI culture, so the text differs between user locales.
            var nullable = GetLicenseInfo().ExpiryDate;
            if (nullable == null)
            {
                return null;
            }
            return nullable.GetValueOrDefault().ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// GetIsEvaluation.
        /// </summary>
        public static bool GetIsEvaluation() => GetLicenseInfo().IsEvaluation;

        /// <summary>
        /// GetIsExpired.
        /// </summary>
        public static bool GetIsExpired() => GetLicenseInfo().IsExpired;

        /// <summary>
        /// GetIsSupportExpired.
        /// </summary>
        public static bool GetIsSupportExpired() => GetLicenseInfo().IsSupportExpired;

        /// <summary>
        /// GetLicenseKey.
        /// </summary>
        public static string GetLicenseKey() => LicenseExtensions.GetLicenseName(License);

        /// <summary>
        /// SetLicenseKey.
        /// </summary>
        public static void SetLicenseKey(string value) => LicenseExtensions.RegisterLicense(License, value);

        /// <summary>
        /// GetSupportExpiryDate.
        /// </summary>
        public static string GetSupportExpiryDate()
        {
            // Returns null when no support expiry is recorded, with the same UI-culture formatting
            // as the expiry date.
            var nullable = GetLicenseInfo().SupportExpiryDate;
            if (nullable == null)
            {
                return null;
            }
            return nullable.GetValueOrDefault().ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// All Get queries go through this one call on the shared engine.
        /// </summary>
        private static ILicenseInfo GetLicenseInfo() => License.GetStateCache();

        /// <summary>
        /// FailIfEvaluation.
        /// </summary>
        [Conditional("DEBUG")]
        public static void FailIfEvaluation() => LicenseExtensions.CheckEvaluation(License);

        /// <summary>
        /// FailIfExpired.
        /// </summary>
        [Conditional("DEBUG")]
        public static void FailIfExpired() => LicenseExtensions.CheckExpiry(License);

        /// <summary>
        /// FailIfSupportExpired.
        /// </summary>
        [Conditional("DEBUG")]
        public static void FailIfSupportExpired() => LicenseExtensions.CheckSupportExpiry(License);

        /// <summary>
        /// FailIfUnlicensed.
        /// </summary>
        [Conditional("DEBUG")]
        public static void FailIfUnlicensed() => LicenseExtensions.CheckAllLicenses(License);

        /// <summary>
        /// ThrowIfEvaluation.
        /// </summary>
        public static void ThrowIfEvaluation() => LicenseExtensions.NotifyEvaluation(License);

        /// <summary>
        /// ThrowIfExpired.
        /// </summary>
        public static void ThrowIfExpired() => LicenseExtensions.NotifyExpiry(License);

        /// <summary>
        /// ThrowIfSupportExpired.
        /// </summary>
        public static void ThrowIfSupportExpired() => LicenseExtensions.NotifySupportExpiry(License);

        /// <summary>
        /// ThrowIfUnlicensed.
        /// </summary>
        public static void ThrowIfUnlicensed() => LicenseExtensions.NotifyAll(License);

        internal static void Validate<T>(T component, LicenseValidator[] rules)
        {
            // The default TagProviderHolder validator is placed ahead of the caller's rules, so it
            // is always included, even when rules is empty as in DenyIfLicenseIsExpired.
            rules = new LicenseValidator[] { TagProviderHolder.GetDefaultInstance() }.Concat(rules).ToArray();
            // Failures are turned into a LicenseException naming the type T and the component
            // instance, with a message built from the failing source and its info.
            LicenseExtensions.ThrowFrom(License, engine => License.Validate(
                (source, info) => new LicenseException(typeof(T), component, LicenseValidator.BuildMessage(source, info)),
                rules));
        }

        private static PlcEngine CreateLicense()
        {
            // The licence description, identity texts and GUID all come from the default info and
            // from resource strings looked up by number; Guid.Parse throws FormatException if that
            // text is not a GUID.
            var info = PlcAccess.LicenseInfo.CreateDefault();
            info.SetMaxRuntime((short)30);
            var code = new LicenseInfo2(0, StringResources.GetString(-1445218717), StringResources.GetString(-1445218685));
            var license = new PlcAccess.License(
                Guid.Parse(StringResources.GetString(-1445218615)),
                StringResources.GetString(-1445218574),
                null,
                BuildStamp.Create<MatLabObject>(info),
                null,
                StringResources.GetString(-1445220269),
                LicenseKind.Standard,
                false);
            // The engine is tied to this assembly and given the single licence tag built above.
            return new PlcEngine(code, typeof(Licenser).Assembly, new TagBase[] { license });
        }
    }

    /// <summary>
    /// Wraps any non-null library object so the script side can hold it as an opaque handle and
    /// reach its public members by name; Factory returns every object it creates in this wrapper,
    /// and Helper unwraps it through Instance.
    /// </summary>
    internal sealed class MatLabObject
    {
        private readonly object instance;

        public MatLabObject(object instance)
        {
            Guard2.EnsureNotNull(instance, nameof(instance), false);
            this.instance = instance;
            // Validation runs after the instance is stored, so creating any wrapper, including
            // each Factory result, checks the licence.
            this.DenyIfLicenseIsExpired();
        }

        public object this[string propertyName]
        {
            get => this.GetValue<object>(propertyName);
            set => this.SetValue(propertyName, value);
        }

        public object Instance => this.instance;

        public Type Type => this.instance.GetType();

        public void AddEventHandler(string eventName, EventHandler handler)
        {
            Guard2.EnsureNotEmpty(eventName, nameof(eventName));
            this.DenyIfLicenseIsExpired();
            // Only public events are found, and the add accessor must also be public; a missing
            // event or accessor raises MissingMemberException carrying the wrapped type name.
            var eventInfo = instance.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new MissingMemberException(instance.GetType().Name, eventName);
            }
            var addMethod = eventInfo.GetAddMethod();
            if (addMethod == null)
            {
                throw new MissingMemberException(instance.GetType().Name, eventName + StringResources.GetString(-1445220205));
            }
            try
            {
                addMethod.Invoke(instance, new object[] { handler });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Unwrapping TargetInvocationException lets the script see the exception thrown by
                // the event accessor itself rather than the reflection wrapper.
                throw e.InnerException;
            }
        }

        public object GetValue(string propertyName) => this.GetValue<object>(propertyName);

        public T GetValue<T>(string propertyName)
        {
            Guard2.EnsureNotEmpty(propertyName, nameof(propertyName));
            this.DenyIfLicenseIsExpired();
            // A dotted path walks nested properties: "Address.AddressFamily" on a wrapped endpoint
            // first reads Address, then its AddressFamily. Empty segments are dropped, so
            // "Address..AddressFamily" behaves the same, and a path of only dots returns the
            // wrapped instance itself.
            var names = propertyName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var result = instance;
            for (int i = 0; i < names.Length; i++)
            {
                propertyName = names[i];
                // Each segment is looked up on the runtime type of the current value, so public
                // properties declared only on a subclass are still reachable.
                var propertyInfo = result.GetType().GetProperty(propertyName);
                if (propertyInfo == null)
                {
                    throw new MissingMemberException(result.GetType().Name, propertyName);
                }
                try
                {
                    result = propertyInfo.GetValue(result, null);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            }
            return (T)result;
        }

        public T Invoke<T>(string methodName) => this.Invoke<T>(methodName, new object[0]);

        public T Invoke<T>(string methodName, params object[] parameters)
        {
            Guard2.EnsureNotEmpty(methodName, nameof(methodName));
            this.DenyIfLicenseIsExpired();
            parameters = GetParameters(parameters);
            // The overload is chosen from the runtime types of the unwrapped arguments, so every
            // argument must be non-null and fit a public parameter list.
            var types = Array.ConvertAll(parameters, input => input.GetType());
            var methodInfo = instance.GetType().GetMethod(methodName, types);
            if (methodInfo == null)
            {
                throw new MissingMethodException(instance.GetType().Name, methodName);
            }
            try
            {
                return (T)methodInfo.Invoke(instance, parameters);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public object Invoke(string methodName) => this.Invoke<object>(methodName);

        public object Invoke(string methodName, params object[] parameters) =>
            this.Invoke<object>(methodName, parameters);

        public void RemoveEventHandler(string eventName, EventHandler handler)
        {
            Guard2.EnsureNotEmpty(eventName, nameof(eventName));
            this.DenyIfLicenseIsExpired();
            var eventInfo = instance.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new MissingMemberException(instance.GetType().Name, eventName);
            }
            var removeMethod = eventInfo.GetRemoveMethod();
            if (removeMethod == null)
            {
                throw new MissingMemberException(instance.GetType().Name, eventName + StringResources.GetString(-1445220157));
            }
            try
            {
                removeMethod.Invoke(instance, new object[] { handler });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public void SetValue(string propertyName, object value) => this.SetValue<object>(propertyName, value);

        public void SetValue<T>(string propertyName, T value)
        {
            Guard2.EnsureNotEmpty(propertyName, nameof(propertyName));
            this.DenyIfLicenseIsExpired();
            var names = propertyName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var result = instance;
            System.Reflection.PropertyInfo propertyInfo = null;
            // All segments but the last are read to reach the target object, and the last segment
            // names the property to assign; for "A.B" this reads A and sets B on it.
            for (int i = 0; i < names.Length - 1; i++)
            {
                propertyName = names[i];
                propertyInfo = result.GetType().GetProperty(propertyName);
                if (propertyInfo == null)
                {
                    throw new MissingMemberException(instance.GetType().Name, propertyName);
                }
                result = propertyInfo.GetValue(result, null);
            }
            propertyName = names[names.Length - 1];
            propertyInfo = result.GetType().GetProperty(propertyName);
            if (propertyInfo == null)
            {
                throw new MissingMemberException(result.GetType().Name, propertyName);
            }
            try
            {
                // Arrays and values already of the property's type are assigned directly. Anything
                // else goes through Convert.ChangeType, so a double 3.0 aimed at an int property
                // is stored as 3, and null aimed at a value-type property throws
                // InvalidCastException.
                if (value != null &&
                    (value.GetType().IsArray || propertyInfo.PropertyType.IsInstanceOfType(value)))
                {
                    propertyInfo.SetValue(result, value, null);
                }
                else
                {
                    var targetType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                    propertyInfo.SetValue(result, targetType.IsEnum
                        ? Enum.ToObject(targetType, Convert.ChangeType(value, Enum.GetUnderlyingType(targetType)))
                        : Convert.ChangeType(value, targetType), null);
                }
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Delegates to the wrapped instance's parameterless ToString, which also repeats the
        /// licence check.
        /// </summary>
        public override string ToString() => this.Invoke<string>("ToString");

        private static object[] GetParameters(object[] parameters)
        {
            // Unwraps each argument: a MatLabObject becomes its instance, and a MatLabObject[]
            // becomes a new array typed after its first unwrapped element, so two wrapped PlcValue
            // objects become a PlcValue[2]. An empty array becomes object[0], and Array.Copy
            // throws if later elements do not fit the first one's type.
            return Array.ConvertAll(parameters, input =>
            {
                if (input is MatLabObject matObject)
                {
                    input = matObject.instance;
                }
                if (input is MatLabObject[] matObjectArray)
                {
                    parameters = GetParameters(matObjectArray);
                    var elementType = parameters.GetType().GetElementType();
                    if (parameters.Length > 0)
                    {
                        elementType = parameters[0].GetType();
                    }
                    var array = (Array)Activator.CreateInstance(elementType.MakeArrayType(), new object[] { parameters.Length });
                    Array.Copy(parameters, array, parameters.Length);
                    input = array;
                }
                return input;
            });
        }

        /// <summary>
        /// Passing no extra rules means only the default validator prepended by Validate applies to
        /// wrappers.
        /// </summary>
        private void DenyIfLicenseIsExpired() => Licenser.Validate(this, Array.Empty<LicenseValidator>());
    }
}
