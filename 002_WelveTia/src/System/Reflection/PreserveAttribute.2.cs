/*
 * Defines a marker attribute for classes, members, interfaces and delegates. It is not inherited
 * and may appear once per target. It records one flag, which the parameterless constructor sets to
 * false.
 */
namespace System.Reflection
{
    [AttributeUsage(AttributeTargets.Class|AttributeTargets.Method|AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Constructor|AttributeTargets.Event|AttributeTargets.Interface|AttributeTargets.Delegate,
        AllowMultiple = false, Inherited = false)]
    public sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute() : this(false)
        {
        }

        public PreserveAttribute(bool makeVisibleToDataBinding)
        {
            this.MakeVisibleToDataBinding = makeVisibleToDataBinding;
        }

        public bool MakeVisibleToDataBinding { get; }
    }
}
