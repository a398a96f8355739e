/*
 * Written from its callers (FieldBindingCollection, EnumBindingList, EnumValuesEnumerator): one
 * named value of the enum T, made from its field or from the value itself.
 */
using System.Reflection;

namespace PlcAccess
{
    internal sealed class EnumItem<T>
    {
        private readonly T value;

        /// <summary>
        /// The field is one of the enum's named constants, so it is read without an instance.
        /// </summary>
        public EnumItem(FieldInfo field)
        {
            this.value = (T)field.GetValue(null);
        }

        public EnumItem(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get
            {
                return this.value;
            }
        }

        public T GetValue()
        {
            return this.value;
        }
    }
}
