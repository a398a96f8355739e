using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;

namespace SyleTix.Advanced.MatLab
{
    /// <summary>
    /// Describes an enumeration defined in PLC code.
    /// </summary>
    /// <typeparam name="T0"><see cref="T:System.Enum" /> type of enumeration to describe.</typeparam>
    internal sealed class EnumFieldList<T0> : IEnumerable<T0> where T0 : new()
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="EnumFieldList{T0}" />.
        /// </summary>
        /// <exception cref="T:System.ArgumentException">
        /// <typeparamref name="T0" /> is not an <see cref="T:System.Enum" /> type.</exception>
        public EnumFieldList()
        {
            // The generic constraint allows any type with a parameterless constructor, so the enum
            // requirement can only be enforced here at run time.
            if (!typeof(T0).IsEnum)
            {
                throw new ArgumentException(
                    StringResolver.GetString(1496436820) + typeof(T0).Name + StringResolver.GetString(1496436805));
            }

            var hashtable = new FieldInfoCollection<T0>();

            // GetFields returns only public fields; on an enum type this includes the static
            // members but not the instance value field.
            foreach (var fieldInfo in typeof(T0).GetFields())
            {
                // Filtering on FieldType keeps only the named enum constants, whose field type is
                // the enum itself.
                if (fieldInfo.FieldType.IsEnum)
                {
                    hashtable.AddField(fieldInfo);
                }
            }
            // The collection is built once here and shared by every caller of GetFields2, so
            // callers see the same instance.
            this.fields = hashtable;
            this.typeName = typeof(T0).Name;
        }

        #endregion

        #region Methods

        /// <summary>Gets a collection with all the fields.</summary>
        public FieldInfoCollection<T0> GetFields2()
        {
            return this.fields;
        }

        /// <summary>Gets the name of the instance of <see cref="EnumFieldList{T0}" />.</summary>
        /// <returns>String that represents the <see cref="EnumFieldList{T0}" />.</returns>
        public string GetTypeName()
        {
            return this.typeName;
        }

        /// <summary>
        /// Returns an enumerator that allows for iteration over an <see cref="EnumFieldList{T0}" />.
        /// </summary>
        /// <returns>Instance that implements IEnumerator&lt;T&gt;.</returns>
        public IEnumerator<T0> GetEnumerator()
        {
            // A new enumerator is created on each call, so separate iterations do not share
            // position.
            return new ItemEnumerator<T0>(this);
        }

        /// <summary>
        /// Returns an enumerator that allows for iteration over an <see cref="EnumFieldList{T0}" />.
        /// </summary>
        /// <returns>Instance that implements <see cref="IEnumerator" />.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Contains the enum fields of the type T.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FieldInfoCollection<T0> fields;

        /// <summary>
        /// Name of the type T.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string typeName;

        #endregion
    }
}
